/*
 * Checks that Utility.Encrypt gives an upper-case hex MD5 digest and tells different non-ASCII
 * inputs apart, and that Utility.Parser reads the number before the first dot, returning 0 for
 * non-numbers and empty text.
 */
using nms_utility_lib;
using Xunit;

namespace omc.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void EncryptGivesUpperCaseMd5Hex()
        {
            Assert.Equal("21232F297A57A5A743894A0E4A801FC3", Utility.Encrypt("admin"));
            Assert.NotEqual(Utility.Encrypt("密码"), Utility.Encrypt("口令"));
        }

        [Theory]
        [InlineData("3.Operators", 3)]
        [InlineData("x.Operators", 0)]
        [InlineData("", 0)]
        public void ParserReadsFirstSegmentAsByte(string text, byte expected)
        {
            Assert.Equal(expected, Utility.Parser(text));
        }
    }
}
