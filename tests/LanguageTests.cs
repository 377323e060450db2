/*
 * Tests of the language loader S. Each test gets its own temporary resources root with a Lang
 * folder, writes a .mo or .po file there, loads it with S.LoadMO or S.LoadLanguage and checks
 * lookups through S._. Host.ResourcesRoot is shared static state, so the constructor swaps it in
 * and Dispose restores it, calls S.LoadLanguage(null) and deletes the folder; the assembly
 * attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LanguageTests : IDisposable
{
	readonly string oldRoot = Host.ResourcesRoot;
	readonly string root = Path.Combine(Path.GetTempPath(), "lang-" + Guid.NewGuid().ToString("N"));

	public LanguageTests()
	{
		Directory.CreateDirectory(Path.Combine(root, "Lang"));
		Host.ResourcesRoot = root;
	}

	public void Dispose()
	{
		Host.ResourcesRoot = oldRoot;
		S.LoadLanguage(null);
		Directory.Delete(root, true);
	}

	// A GNU .mo file: magic, revision, count, the two offset tables, then the strings.
	static byte[] Mo(params string[] pairs)
	{
		int n = pairs.Length / 2;
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		List<byte[]> strs = new List<byte[]>();
		for (int i = 0; i < n; i++)
			strs.Add(Encoding.UTF8.GetBytes(pairs[2 * i]));
		for (int i = 0; i < n; i++)
			strs.Add(Encoding.UTF8.GetBytes(pairs[2 * i + 1]));
		// String data begins after the 20-byte header and two tables of 8 bytes per entry: for n =
		// 2 that is 20 + 32 = 52.
		int data = 20 + 16 * n;
		w.Write(0x950412de); w.Write(0); w.Write(n); w.Write(20); w.Write(20 + 8 * n);
		foreach (byte[] s in strs)
		{
			w.Write(s.Length);
			w.Write(data);
			// The +1 steps over the zero byte written after each string below.
			data += s.Length + 1;
		}
		foreach (byte[] s in strs)
		{
			w.Write(s);
			w.Write((byte)0);
		}
		return ms.ToArray();
	}

	[Fact]
	public void MoFileTranslatesAndLeavesUnknownKeys()
	{
		File.WriteAllBytes(Path.Combine(root, "Lang", "en.mo.bytes"), Mo("确定", "OK", "取消", "Cancel"));

		Assert.True(S.LoadMO("en.mo"));
		Assert.Equal("OK", S._("确定"));
		Assert.Equal("Cancel", S._("取消"));
		Assert.Equal("没有", S._("没有"));
	}

	[Fact]
	public void PoTextKeepsEveryEntryIncludingTheLast()
	{
		// The empty msgstr is expected to fall back to its key, and the last entry, with nothing
		// after it, must still be read.
		File.WriteAllText(Path.Combine(root, "Lang", "en.po"),
			"msgid \"确定\"\nmsgstr \"OK\"\nmsgid \"空\"\nmsgstr \"\"\n\nmsgid \"取消\"\nmsgstr \"Cancel\"\n");

		Assert.True(S.LoadLanguage("en.po"));
		Assert.Equal("OK", S._("确定"));
		Assert.Equal("空", S._("空"));
		Assert.Equal("Cancel", S._("取消"));
	}

	[Fact]
	public void MissingFileIsRefused()
	{
		Assert.False(S.LoadLanguage("none.po"));
		Assert.False(S.LoadMO("none.mo"));
	}
}
