/*
 * Checks that EncryptionHelper returns the original text after a round trip, with no key and with
 * a given key, that the text contains a non-ASCII character, and that the cipher text differs from
 * the input.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    public class EncryptionHelperTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData("client secret")]
        public void DecryptReturnsWhatEncryptWasGiven(string key)
        {
            const string text = "hero: 12 hands, €1.50";

            var cipher = EncryptionHelper.Encrypt(text, key);

            Assert.NotEqual(text, cipher);
            Assert.Equal(text, EncryptionHelper.Decrypt(cipher, key));
        }
    }
}
