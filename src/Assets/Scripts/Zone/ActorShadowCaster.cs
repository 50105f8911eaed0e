using UnityEngine;

public class ActorShadowCaster
{
	// the blob shadow that every actor's shadow draws
	public static Texture ms_ShadowTexture;

	public static void PreloadAssets()
	{
		ActorShadowCaster.ms_ShadowTexture = AssetLoader.LoadIfAvailable("Texture/BlobShadow", typeof(Texture)) as Texture;
	}
}
