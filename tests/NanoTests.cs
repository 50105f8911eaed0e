/*
 * Builds binary effect layouts by hand for three format versions and checks that the effect reader
 * takes back the right fields and consumes every byte. It also checks billboard nodes against a
 * main camera after one frame of the Game harness. Each test gets a fresh Game, and Dispose tears
 * it down.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class NanoTests : IDisposable
{
	Game game = new Game();

	public void Dispose()
	{
		this.game.Dispose();
	}

	/// <summary>
	/// Pads a name into a zero-filled 128-byte block, which is the width this test writes for every
	/// name field. A name longer than 128 ASCII bytes would make CopyTo throw.
	/// </summary>
	static byte[] Name(string name)
	{
		byte[] b = new byte[128];
		Encoding.ASCII.GetBytes(name).CopyTo(b, 0);
		return b;
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void ReadsEachVersionOfTheEffectLayout(int version)
	{
		MemoryStream file = new MemoryStream();
		BinaryWriter w = new BinaryWriter(file);
		// Version 3 adds a leading effect name and version 2 adds a file name after the timer.
		// Fields a version lacks are expected to stay null.
		if (version >= 3)
		{
			w.Write(NanoTests.Name("Explosion"));
		}
		w.Write(2.5f);
		if (version >= 2)
		{
			w.Write(NanoTests.Name("explosion.nif"));
		}
		// One particle key with two script keys. Each script key is a time, an x/y/z translate and
		// an int genType, so for t = 1.5 the second key reads 1.5, 1, 2, 3, 7.
		w.Write(1);
		w.Write(NanoTests.Name("Spark"));
		w.Write(2);
		foreach (float t in new[] { 0.5f, 1.5f })
		{
			w.Write(t);
			w.Write(1f);
			w.Write(2f);
			w.Write(t * 2);
			w.Write(7);
		}
		file.Position = 0;
		EffectScript effect = new EffectScript();
		effect.ReadEffect(new BinaryReader(file), version);
		Assert.Equal(version >= 3 ? "Explosion" : null, effect.effectName);
		Assert.Equal(version >= 2 ? "explosion.nif" : null, effect.nifFileName);
		Assert.Equal(2.5f, effect.maxTimer);
		EffectScript.ParticleKey key = Assert.Single(effect.particleKeys);
		Assert.Equal("Spark", key.m_strParticleName);
		Assert.Equal(2, key.scriptKeyCount);
		Assert.Equal(new[] { 1.5f, 1f, 2f, 3f, 7f }, new[] { key.scriptKeys[1].time, key.scriptKeys[1].translate.x, key.scriptKeys[1].translate.y, key.scriptKeys[1].translate.z, key.scriptKeys[1].genType });
		// The position matching the length proves the reader stopped exactly at the end of what
		// was written.
		Assert.Equal(file.Length, file.Position);
	}

	static Transform Billboard(BillboardNode.BillboardMode mode)
	{
		BillboardNode node = (BillboardNode)new GameObject("Node").AddComponent(typeof(BillboardNode));
		node.mode = mode;
		return node.transform;
	}

	[Fact]
	public void BillboardsTurnToTheCameraOrUpright()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent(typeof(Camera));
		// Pitching 30° and yawing 90° gives the camera a forward of about (0.866, -0.5, 0). The
		// camera-facing node is expected to point the opposite way, and the upright node is
		// expected to keep only the horizontal part.
		camera.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
		Transform facing = NanoTests.Billboard(BillboardNode.BillboardMode.Camera);
		Transform upright = NanoTests.Billboard(BillboardNode.BillboardMode.Up);
		this.game.Run(() => false, 1);
		Vector3 f = facing.forward;
		Vector3 u = upright.forward;
		Assert.Equal(new[] { -0.866f, 0.5f, 0f }, new[] { f.x, f.y, f.z }, (a, b) => Math.Abs(a - b) < 0.001f);
		Assert.Equal(new[] { -1f, 0f, 0f }, new[] { u.x, u.y, u.z }, (a, b) => Math.Abs(a - b) < 0.001f);
	}

	[Fact]
	public void ABillboardWithoutAMainCameraIsDisabled()
	{
		BillboardNode node = (BillboardNode)new GameObject("Node").AddComponent(typeof(BillboardNode));
		// No object is tagged MainCamera here, so one frame should leave the node disabled.
		this.game.Run(() => false, 1);
		Assert.False(node.enabled);
	}
}
