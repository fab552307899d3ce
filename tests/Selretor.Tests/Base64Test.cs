/*
 * Checks that EncodePEM output decodes to the input, both as bytes and as ASCII text. Lengths 3, 4
 * and 5 leave remainders 0, 1 and 2 modulo 3.
 */
using System.Text;
using DXPApp;
using Xunit;

namespace Selretor.Tests
{
	public class Base64Test
	{
		[Theory]
		[InlineData("abc")]
		[InlineData("abcd")]
		[InlineData("abcde")]
		public void PemRoundTrips(string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			byte[] pem = base64.EncodePEM(data);
			Assert.Equal(data, base64.DecodePEM(pem));
			Assert.Equal(data, base64.DecodePEM(Encoding.ASCII.GetString(pem)));
		}
	}
}
