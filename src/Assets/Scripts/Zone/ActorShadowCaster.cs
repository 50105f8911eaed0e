using UnityEngine;

public class ActorShadowCaster
{
	public const string kShadowTexturePath = "Texture/BlobShadow";

	// the blob shadow that every actor's shadow draws
	public static Texture ms_ShadowTexture;

	public static void PreloadAssets()
	{
		ActorShadowCaster.ms_ShadowTexture = AssetLoader.LoadIfAvailable(ActorShadowCaster.kShadowTexturePath, typeof(Texture)) as Texture;
	}
}
