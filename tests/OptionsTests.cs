/*
 * Tests OptionsManager and LanguageManager against a temporary file. RegisterObject returns an
 * object whose CreateDefault, Load and Save events each hand a Storage to the handler.
 * LoadFromFile raises CreateDefault rather than Load when the file is missing, and SaveToFile lets
 * the Save handlers write name fields. GetNameField returns its third argument when the section or
 * field is absent.
 */
using System;
using System.IO;
using ObreVel.Managers;
using Xunit;

public class OptionsTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file. xUnit builds a new instance for each test, so each
    /// test gets its own file, which Dispose deletes.
    /// </summary>
    private readonly string file = Path.GetTempFileName();

    public void Dispose() => File.Delete(file);

    [Fact]
    public void NoFileRaisesCreateDefaultNotLoad()
    {
        // Deleting the file makes it absent rather than merely empty when it is loaded.
        File.Delete(file);
        var options = new OptionsManager(file);
        var bunch = options.RegisterObject(this);
        string raised = "";
        bunch.CreateDefault += (s, db) => raised += "default";
        bunch.Load += (s, db) => raised += "load";

        options.LoadFromFile();

        Assert.Equal("default", raised);
    }

    /// <summary>
    /// Reads the file with a fresh manager and returns the Storage passed to Load, or null if Load
    /// was never raised.
    /// </summary>
    private Storage Loaded()
    {
        Storage storage = null;
        var options = new OptionsManager(file);
        options.RegisterObject(this).Load += (s, db) => storage = db;
        options.LoadFromFile();
        return storage;
    }

    [Fact]
    public void SavedValuesLoadBackAndMissingFieldsGiveTheDefault()
    {
        var options = new OptionsManager(file);
        options.RegisterObject(this).Save += (s, db) =>
        {
            db.SetNameField("Player", "VideoAspectRatio", "Ratio16x9");
            db.SetNameField("GlobalSettings", "CountPropertyGroup", "2");
        };
        options.SaveToFile();

        Storage storage = Loaded();
        Assert.Equal("Ratio16x9", storage.GetNameField("Player", "VideoAspectRatio", "Ratio4x3"));
        Assert.Equal("2", storage.GetNameField("GlobalSettings", "CountPropertyGroup", "0"));
        // Neither field was saved, so these calls return the defaults passed in.
        Assert.Equal("true", storage.GetNameField("Player", "SoundChannelRight", "true"));
        Assert.Equal("16", storage.GetNameField("PlayerEncodeSettings0", "AudioBitrate", "16"));
    }

    [Fact]
    public void ValueWrittenAfterLoadIsSavedWithTheLoadedOnes()
    {
        var first = new OptionsManager(file);
        first.RegisterObject(this).Save += (s, db) => db.SetNameField("Player", "SoundChannelLeft", "False");
        first.SaveToFile();
        var second = new OptionsManager(file);
        second.RegisterObject(this).Save += (s, db) => db.SetNameField("Player", "SoundChannelRight", "False");
        // The second manager loads what the first one saved before saving its own field, so the
        // file must end up with both SoundChannelLeft and SoundChannelRight.
        second.LoadFromFile();
        second.SaveToFile();

        Storage storage = Loaded();
        Assert.Equal("False", storage.GetNameField("Player", "SoundChannelLeft", "true"));
        Assert.Equal("False", storage.GetNameField("Player", "SoundChannelRight", "true"));
    }

    [Fact]
    public void LanguageFileGivesSectionFieldsAndDefaultsForTheRest()
    {
        // The elements directly under Language are sections, and their children are fields.
        File.WriteAllText(file, "<Language><IxdarelDirectory><ButtonMenuWatch>Regarder</ButtonMenuWatch>" +
            "<ButtonMenuAdd>Ajouter</ButtonMenuAdd></IxdarelDirectory>" +
            "<PageIxdarelAdd><LabelAlias>Nom</LabelAlias></PageIxdarelAdd></Language>");
        var language = new LanguageManager();
        language.LoadFromFile(file);

        Assert.Equal("Regarder", language.GetNameField("IxdarelDirectory", "ButtonMenuWatch", "Watch"));
        Assert.Equal("Nom", language.GetNameField("PageIxdarelAdd", "LabelAlias", "Alias"));
        // ButtonMenuHelp is missing from a section that exists, and PageEncodingOptions is missing
        // entirely; both calls give the default.
        Assert.Equal("Help", language.GetNameField("IxdarelDirectory", "ButtonMenuHelp", "Help"));
        Assert.Equal("Ok", language.GetNameField("PageEncodingOptions", "butonOk", "Ok"));
    }
}
