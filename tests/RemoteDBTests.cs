/*
 * Builds a throwaway remote database under a random temporary folder. Each .spr folder holds a
 * remote.xml, whose Link elements match a key made of device, brand and IR code, and whose KeyMaps
 * map IR keys to commands. The tests call RemoteDB.Initialize with a device, brand and code, then
 * SelectRemoteControl. They check which remote is chosen, and how the chosen AVRemoteControl
 * translates commands and keys, falling back to the device's default remote.
 */
using System;
using System.IO;
using RCXamlSkinGen.RemoteDB;
using Xunit;

// The code joins paths with '\'; under Mono the test command's MONO_IOMAP=all maps them.
public class RemoteDBTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public RemoteDBTests()
    {
        // Default.spr links the bare key TV, with keys 5 and 7 in TV.1 and key 9 in Global.1.
        // Sony.spr matches device, brand and code; Brand.spr matches device and brand; Code.spr
        // matches device and code through a '*' brand.
        Remote("Default.spr", "<Link k='TV' remote='Red Line' keymap='TV'/>", "<KeyMap id='TV.1'><Map key='5' cmd='POWER'/>" +
            "<Map key='7' cmd='GUIDE'/></KeyMap><KeyMap id='Global.1'><Map key='9' cmd='MENU'/></KeyMap>");
        Remote("Sony.spr", "<Link k='TV.Sony.123' remote='Sony RM-1' keymap='S'/>", "<KeyMap id='S.1'><Map key='7' cmd='INPUT'/></KeyMap>");
        Remote("Brand.spr", "<Link k='TV.Sony' remote='Brand'/>", "");
        Remote("Code.spr", "<Link k='TV.*.123' remote='Code'/>", "");
        // This folder has no remote.xml, and Initialize still has to succeed with it present.
        Directory.CreateDirectory(Path.Combine(root, "NoRemoteXml"));
    }

    public void Dispose() => Directory.Delete(root, true);

    private void Remote(string folder, string links, string keyMaps)
    {
        Directory.CreateDirectory(Path.Combine(root, folder));
        File.WriteAllText(Path.Combine(root, folder, "remote.xml"), $"<RemoteDB><Links>{links}</Links><KeyMaps>{keyMaps}</KeyMaps></RemoteDB>");
    }

    private AVRemoteControl Select(string brand, string irCode)
    {
        var db = new RemoteDB();
        AVRemoteControl remote = null;
        Assert.True(db.Initialize(root, "1", "TV", brand, irCode));
        Assert.True(db.SelectRemoteControl("NotPrefered", ref remote));
        return remote;
    }

    [Fact]
    public void BestMatchedRemoteMapsCommandsAndKeysFallingBackToTheDefault()
    {
        var remote = Select("Sony", "123");
        uint key = 0;
        string cmd = null;

        // The skin name is the remote attribute with spaces and dashes turned into underscores, so
        // 'Sony RM-1' gives Sony_RM_1.
        Assert.Equal("Sony_RM_1", remote.GetSkinName());
        Assert.True(remote.GetIRKey("INPUT", ref key));
        Assert.Equal(7u, key);
        // POWER is not in Sony's keymap, so key 5 comes from the default remote's TV keymap.
        Assert.True(remote.GetIRKey("POWER", ref key));
        Assert.Equal(5u, key);
        // Key 7 is INPUT here, so GUIDE is found only through the default remote.
        Assert.True(remote.GetIRKey("GUIDE", ref key));
        Assert.Equal(7u, key);
        Assert.True(remote.GetCommand(7, ref cmd));
        Assert.Equal("INPUT", cmd);
        // Key 9 exists only in the default remote's Global keymap.
        Assert.True(remote.GetCommand(9, ref cmd));
        Assert.Equal("MENU", cmd);
        Assert.False(remote.GetCommand(99, ref cmd));
        Assert.False(remote.GetIRKey("EJECT", ref key));
    }

    /// <summary>
    /// Sony with an unknown code falls back to the brand-only link, and Acme with code 123 to the
    /// '*' link. Acme with neither match leaves the default remote.
    /// </summary>
    [Theory]
    [InlineData("Sony", "999", "Brand")]
    [InlineData("Acme", "123", "Code")]
    [InlineData("Acme", "999", "Red_Line")]
    public void LessSpecificMatchesSelectTheirRemoteElseTheDefault(string brand, string irCode, string skin)
    {
        Assert.Equal(skin, Select(brand, irCode).GetSkinName());
    }

    [Fact]
    public void InitializeFailsWithoutADefaultRemoteForTheDevice()
    {
        // Initialize fails when no link exists for VCR. It also fails for TV once Default.spr is
        // gone, even though Sony.spr still matches.
        Assert.False(new RemoteDB().Initialize(root, "1", "VCR", "Sony", "123"));
        Directory.Delete(Path.Combine(root, "Default.spr"), true);
        Assert.False(new RemoteDB().Initialize(root, "1", "TV", "Sony", "123"));
    }

    [Fact]
    public void ASecondInitializeForAnotherDeviceMapsThatDevicesKeys()
    {
        // Rewrites Default.spr so that it also serves VCR, with key 5 meaning POWER for TV and
        // EJECT for VCR.
        Remote("Default.spr", "<Link k='TV' keymap='TV'/><Link k='VCR' keymap='VCR'/>",
            "<KeyMap id='TV.1'><Map key='5' cmd='POWER'/></KeyMap><KeyMap id='VCR.1'><Map key='5' cmd='EJECT'/></KeyMap>");
        var db = new RemoteDB();
        AVRemoteControl remote = null;
        uint key = 0;
        string cmd = null;

        Assert.True(db.Initialize(root, "1", "TV", "", ""));
        // The second Initialize replaces the TV mapping: key 5 now gives EJECT, and POWER is no
        // longer found.
        Assert.True(db.Initialize(root, "1", "VCR", "", ""));
        Assert.True(db.SelectRemoteControl("NotPrefered", ref remote));
        Assert.True(remote.GetCommand(5, ref cmd));
        Assert.Equal("EJECT", cmd);
        Assert.False(remote.GetIRKey("POWER", ref key));
    }
}
