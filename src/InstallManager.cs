/*
 * Copies a zip packed inside the build into the external resource directory, spreading the work
 * over frames. Install runs first: a marker file or a missing package ends at once with
 * STATUS_FINISH. Otherwise it opens the zip in memory, totals the file sizes for the progress bar
 * and switches to STATUS_INSTALL. Update then extracts entries until the per-frame budget is used
 * and writes the marker after the last entry. Any exception closes the zip without a marker, so
 * the next launch starts over.
 */
using System;
using System.Globalization;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// 安装：把随包的资源压缩包（Resources/Install/res.zip）解压到外部资源目录，不走网络。
/// 每帧解压一部分，界面显示进度。
/// </summary>
public class InstallManager : MonoBehaviour
{
	public static int STATUS_NONE = 0;
	public static int STATUS_INSTALL = 1;
	public static int STATUS_FINISH = 2;

	private const string PACKAGE = "Install/res.zip";		//随包的资源压缩包
	private const string MARKER = "install.ok";				//安装完成标记（外部资源目录下）
	private const long BYTES_PER_FRAME = 1024 * 1024;		//每帧解压量
	private const double MB = 1024.0 * 1024.0;

	private int status = STATUS_NONE;
	private ZipFile zip;
	private int iEntryIndex;
	private double currSize;
	private double maxSize;

	public int GetStatus()
	{
		return status;
	}

	/// <summary>
	/// 已经安装过或没有安装包时返回 true；否则开始安装并返回 false
	/// </summary>
	public bool Install()
	{
		if (File.Exists(Resource.EXTERNAL_DIR + MARKER))
		{
			status = STATUS_FINISH;
			return true;
		}
		TextAsset package = Resources.Load(PACKAGE, typeof(TextAsset)) as TextAsset;
		if (package == null)
		{
			Debuger.LogError("没有安装包 " + PACKAGE);
			status = STATUS_FINISH;
			return true;
		}
		// The zip keeps reading from this memory stream until Finish closes it.
		zip = new ZipFile(new MemoryStream(package.bytes));
		Resources.UnloadAsset(package);

		currSize = 0;
		maxSize = 0;
		foreach (ZipEntry entry in zip)
		{
			if (entry.IsFile)
			{
				// Only file entries are counted, the same ones Update adds to currSize, so current
				// and max meet exactly at the end.
				maxSize += entry.Size;
			}
		}
		iEntryIndex = 0;
		status = STATUS_INSTALL;
		return false;
	}

	void Update()
	{
		if (status != STATUS_INSTALL)
		{
			return;
		}
		try
		{
			long done = 0;
			// The budget is tested before each entry, so a frame can go over it. With 600 KB
			// entries, two are written (0, then 614400 bytes, both under 1048576), and the third
			// waits for the next frame. A single 5 MB entry is written whole in one frame.
			while (iEntryIndex < zip.Count && done < BYTES_PER_FRAME)
			{
				// The index moves on before the directory check, so directory entries are passed
				// over and never visited again.
				ZipEntry entry = zip[iEntryIndex++];
				if (!entry.IsFile)
				{
					continue;
				}
				string path = Resource.EXTERNAL_DIR + entry.Name;
				// Parent folders are created for each file, so the zip needs no directory entries
				// of its own.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (Stream input = zip.GetInputStream(entry))
				using (FileStream output = File.Create(path))
				{
					input.CopyTo(output);
				}
				done += entry.Size;
				currSize += entry.Size;
			}
			if (iEntryIndex >= zip.Count)
			{
				// The marker exists only after every entry has been written. That is what lets
				// Install skip later launches.
				File.WriteAllText(Resource.EXTERNAL_DIR + MARKER, DateTime.Now.ToString());
				Finish();
			}
		}
		catch (Exception ex)
		{
			//安装失败：不写标记，下次启动重新安装
			Debuger.LogError("安装资源失败: " + ex.Message);
			Finish();
		}
	}

	private void Finish()
	{
		zip.Close();
		zip = null;
		status = STATUS_FINISH;
	}

	public double GetCurrentInstallSize()
	{
		return currSize;
	}

	public double GetMaxInstallSize()
	{
		return maxSize;
	}

	public string GetCurrentInstallSizeString()
	{
		// The invariant culture keeps '.' as the decimal mark: 3145728 bytes shows as "3.00".
		return (currSize / MB).ToString("0.00", CultureInfo.InvariantCulture);
	}

	public string GetMaxInstallSizeString()
	{
		return (maxSize / MB).ToString("0.00", CultureInfo.InvariantCulture);
	}
}
