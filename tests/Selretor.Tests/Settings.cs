using System;
using System.IO;
using Selretor.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selretor.Tests
{
	/// <summary>
	/// Writes SelretorConfig.xml and SystemConfig.xml into a new folder, names it by
	/// SELRETOR_BASE_DIR and loads it through PropHelper, as the program does.
	/// </summary>
	public static class Settings
	{
		public static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "selretor-" + Guid.NewGuid().ToString("N")) + "/";
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Load(string userBody, string systemBody)
		{
			string dir = NewDir();
			System.IO.File.WriteAllText(dir + "SelretorConfig.xml", "<Selretor>" + userBody + "</Selretor>");
			System.IO.File.WriteAllText(dir + "SystemConfig.xml", "<Selretor>" + systemBody + "</Selretor>");
			Environment.SetEnvironmentVariable("SELRETOR_BASE_DIR", dir);
			Assert.True(PropHelper.GetInstance().RefreshProperty());
			return dir;
		}

		public static string File(string name, string value)
		{
			return "<file name=\"" + name + "\" value=\"" + value + "\"/>";
		}
	}
}
