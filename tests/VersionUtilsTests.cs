/*
 * Checks that VersionUtils packs major into the top byte, minor into the next byte and build into
 * the low 16 bits, so 1, 2, 3 gives 0x01020003.
 */
using SBILBridge;
using Xunit;

public class VersionUtilsTests
{
    [Fact]
    public void PackThenUnpackGivesTheParts()
    {
        int version = VersionUtils.Pack(1, 2, 3);

        Assert.Equal(0x01020003, version);
        Assert.Equal(1, VersionUtils.UnpackMajor(version));
        Assert.Equal(2, VersionUtils.UnpackMinor(version));
        Assert.Equal(3, VersionUtils.UnpackBuild(version));
    }

    [Fact]
    public void NegativeBuildDoesNotSpillIntoMajorOrMinor()
    {
        // A build of -2 must come back as -2 from the low bits while leaving major 0xfe and minor
        // 0x7f intact.
        int version = VersionUtils.Pack(0xfe, 0x7f, -2);

        Assert.Equal(0xfe, VersionUtils.UnpackMajor(version));
        Assert.Equal(0x7f, VersionUtils.UnpackMinor(version));
        Assert.Equal(-2, VersionUtils.UnpackBuild(version));
    }
}
