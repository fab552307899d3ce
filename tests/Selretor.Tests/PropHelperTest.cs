/*
 * Checks how PropHelper merges the two files that Settings writes: lower-cased keys,
 * per-message-type keys, the msgtypes list, and refusing a key defined in both files.
 */
using System;
using System.IO;
using Selretor.Framework;
using Xunit;

namespace Selretor.Tests
{
	public class PropHelperTest
	{
		[Fact]
		public void KeysAreLowerCasedAndSubfoldersMakeMsgTypes()
		{
			Settings.Load(Settings.File("SendId", "1234567890")
				+ "<msgfile name=\"a1\"><a1 name=\"Pri\" value=\"2\"/></msgfile><msgfile name=\"b2\"><b2 name=\"pri\" value=\"0\"/></msgfile>",
				"<system name=\"ServiceURL\" value=\"http://127.0.0.1:8090/x\"/>");
			PropHelper prop = PropHelper.GetInstance();
			Assert.Equal("1234567890", prop.GetProperty("sendid"));
			// Lookups match case exactly, and an unknown key yields an empty string, not null.
			Assert.Equal(string.Empty, prop.GetProperty("SendId"));
			// Each msgfile's name prefixes its entries' lower-cased names, so a1 with Pri becomes
			// a1pri.
			Assert.Equal("2", prop.GetProperty("a1pri"));
			Assert.Equal("a1,b2", prop.GetProperty("msgtypes"));
			Assert.Equal("http://127.0.0.1:8090/x", prop.GetProperty("serviceurl"));
		}

		[Fact]
		public void KeyInBothFilesFailsTheLoad()
		{
			string dir = Settings.NewDir();
			File.WriteAllText(dir + "SelretorConfig.xml", "<Selretor>" + Settings.File("sendid", "1234567890") + "</Selretor>");
			File.WriteAllText(dir + "SystemConfig.xml", "<Selretor><system name=\"SendId\" value=\"x\"/></Selretor>");
			Environment.SetEnvironmentVariable("SELRETOR_BASE_DIR", dir);
			// "sendid" and "SendId" clash once lower-cased, and RefreshProperty reports this by
			// returning false.
			Assert.False(PropHelper.GetInstance().RefreshProperty());
		}
	}
}
