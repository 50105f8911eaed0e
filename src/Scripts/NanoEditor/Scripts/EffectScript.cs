/*
 * Reads one effect record from a binary stream whose layout depends on the format version. Version
 * 3 or later begins with a 128-byte effect name, followed by a float timer. Version 2 or later
 * then adds a 128-byte file name. Last comes a particle-key count and that many keys, each read by
 * ParticleKey.ReadParticleKey.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class EffectScript
{
	public partial class ParticleKey
	{
		public struct sScriptKey
		{
			[MarshalAs(UnmanagedType.R4)]
			public float time;

			[MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]
			public Vector3 translate;

			[MarshalAs(UnmanagedType.I4)]
			public int genType;
		}

		public string m_strParticleName;

		public int scriptKeyCount;

		public EffectScript.ParticleKey.sScriptKey[] scriptKeys;
	}

	public int index;

	public string effectName;

	public string nifFileName;

	public float maxTimer;

	public int particleKeyCount;

	public EffectScript.ParticleKey[] particleKeys;

	public void ReadEffect(BinaryReader binReader, int iVersion)
	{
		// One 128-byte buffer is reused for both fixed-width strings.
		byte[] byteArray = new byte[128];
		if (iVersion >= 3)
		{
			binReader.Read(byteArray, 0, 128);
			ImportUtilities.ConvertToString(byteArray, ref this.effectName, 128);
		}
		this.maxTimer = binReader.ReadSingle();
		if (iVersion >= 2)
		{
			binReader.Read(byteArray, 0, 128);
			ImportUtilities.ConvertToString(byteArray, ref this.nifFileName, 128);
		}
		this.particleKeyCount = binReader.ReadInt32();
		this.particleKeys = new EffectScript.ParticleKey[this.particleKeyCount];
		for (int i = 0; i < this.particleKeyCount; i++)
		{
			EffectScript.ParticleKey particleKey = new EffectScript.ParticleKey();
			particleKey.ReadParticleKey(binReader);
			this.particleKeys[i] = particleKey;
		}
	}
}
