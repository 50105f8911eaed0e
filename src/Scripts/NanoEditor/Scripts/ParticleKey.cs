using System.IO;
using UnityEngine;

public partial class EffectScript
{
	public partial class ParticleKey
	{
		// sScriptKey can't be marshalled (a Vector3 as LPArray), so its fields are read one by one
		public void ReadParticleKey(BinaryReader binReader)
		{
			byte[] byteArray = new byte[128];
			binReader.Read(byteArray, 0, 128);
			ImportUtilities.ConvertToString(byteArray, ref this.m_strParticleName, 128);
			this.scriptKeyCount = binReader.ReadInt32();
			this.scriptKeys = new EffectScript.ParticleKey.sScriptKey[this.scriptKeyCount];
			for (int i = 0; i < this.scriptKeyCount; i++)
			{
				this.scriptKeys[i].time = binReader.ReadSingle();
				this.scriptKeys[i].translate = new Vector3(binReader.ReadSingle(), binReader.ReadSingle(), binReader.ReadSingle());
				this.scriptKeys[i].genType = binReader.ReadInt32();
			}
		}
	}
}
