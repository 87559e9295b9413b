/*
 * Covers the static localization tables and the phone manager component. The localization test
 * adds its language-change listener before Init. In finally it removes the listener, resets the
 * language to English and clears every table, since that state is static and would carry into
 * later tests. Each phone test starts from a new data folder with a GameManager object carrying
 * PhoneManager, and resets the frame loop at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MILEFEN;
using UnityEngine;
using Xunit;

public class LocalizationPhoneTests
{
    // The built-in table from Resources, a game's own table beside it, the language switch with its
    // event (once per change, saved and read back by Init), a malformed table, and dropping a game.
    [Fact]
    public void Localization_TablesLanguagesAndFallbacks()
    {
        TestHost.NewDataFolder();
        var events = new List<object>();
        // Records the first argument of each language-change event, which is the language key.
        GlobalDispatcher.GetInstance().AddEventListener(LocalizationManager.LocalizationLanguageKeyChange, c => events.Add(c.m_data[0]));
        try
        {
            LocalizationManager.Init();
            Assert.Equal("Downloading resources...", LocalizationManager.Get("Download_Res"));
            // An unknown key comes back as the key itself.
            Assert.Equal("No_Such_Key", LocalizationManager.Get("No_Such_Key"));

            // Each line holds pipe-separated cells: a header of Key and the language names, then
            // one row per key; CRLF line endings are accepted.
            LocalizationManager.HandleDataContent("12", "Key|English|French\r\nfish|Fish|Poisson\r\n", "test");
            LocalizationManager.HandleDataContent("13", "Key|English\nfish|Bad", "bad");
            // Game 12's row is found, a lookup with no id reads only the built-in table, and game
            // 13's table yields no value.
            Assert.Equal(new[] { "Fish", "fish", "fish" }, new[] { LocalizationManager.Get("fish", "12"), LocalizationManager.Get("fish"), LocalizationManager.Get("fish", "13") });
            // Two English events have already been raised before any SetLanguageKey call.
            Assert.Equal(new object[] { "English", "English" }, events);

            LocalizationManager.SetLanguageKey("French");
            // Setting the same key a second time raises no further event.
            LocalizationManager.SetLanguageKey("French");
            Assert.Equal(new object[] { "English", "English", "French" }, events);
            Assert.Equal("Poisson", LocalizationManager.Get("fish", "12"));
            // Under French the built-in key comes back as itself, not as its English text.
            Assert.Equal("Download_Res", LocalizationManager.Get("Download_Res"));

            LocalizationManager.RemoveABData("12");
            Assert.Equal("fish", LocalizationManager.Get("fish", "12"));

            LocalizationManager.HandleDataContent("12", "Key|English|French\r\nfish|Fish|Poisson", "test");
            // Init reads back the saved French key, and the game row re-added just before it no
            // longer answers.
            LocalizationManager.Init();
            Assert.Equal("French", LocalizationManager.GetLanguageKey());
            Assert.Equal("fish", LocalizationManager.Get("fish", "12"));
            Assert.Equal("French", events[events.Count - 1]);
        }
        finally
        {
            GlobalDispatcher.GetInstance().RemoveAllEventListener(LocalizationManager.LocalizationLanguageKeyChange);
            LocalizationManager.SetLanguageKey("English");
            LocalizationManager.ClearAllLanguageDictData();
        }
    }

    // The version as a number, and a page message turned into an event whose one argument is the
    // msg as JSON text.
    [Fact]
    public void Phone_VersionAndPageMessages()
    {
        TestHost.NewDataFolder();
        var phone = new GameObject("GameManager").AddComponent<PhoneManager>();
        Application.SetVersion("105");
        // The whole version string is parsed as an integer, so dotted text throws.
        Assert.Equal(105, phone.GetApplicationVersion());
        Application.SetVersion("1.0.5");
        Assert.Throws<FormatException>(() => phone.GetApplicationVersion());

        var got = new List<object>();
        GlobalDispatcher.GetInstance().AddEventListener("PayResult", c => got.Add(c.m_data[0]));
        phone.JsCallUnity("{\"type\":\"PayResult\",\"msg\":{\"order\":\"A1\",\"amount\":5}}");
        phone.JsCallUnity("{\"type\":\"PayResult\",\"msg\":\"ok\"}");
        // An object msg arrives as its JSON text, and a string msg keeps its surrounding quotes.
        Assert.Equal(new object[] { "{\"order\":\"A1\",\"amount\":5}", "\"ok\"" }, got);
        FrameLoop.Reset();
    }

    // Restart saves the prefs and quits; it opens the program beside the data folder only when
    // that file exists.
    [Fact]
    public void Phone_RestartApplication_SavesPrefsQuitsAndRelaunchesWhenThereIsAProgram()
    {
        string dir = TestHost.NewDataFolder();
        Application.SetDataPath(Path.Combine(dir, "Data"));
        var phone = new GameObject("GameManager").AddComponent<PhoneManager>();
        PlayerPrefs.SetString("kept", "yes");

        phone.RestartApplication();
        // With no program file beside the data folder, quit is still requested but nothing is
        // opened.
        Assert.True(FrameLoop.QuitRequested);
        Assert.Null(Application.LastOpenedURL);
        Application.SetDataPath(Path.Combine(dir, "Data"));
        Assert.Equal("yes", PlayerPrefs.GetString("kept"));

        File.WriteAllText(Path.Combine(dir, Application.productName + ".exe"), "");
        phone.RestartApplication();
        // The opened path is the data folder's parent joined with Program.exe, the same file
        // written under productName.
        Assert.Equal(Path.Combine(dir, "Program.exe"), Path.GetFullPath(Application.LastOpenedURL));
        FrameLoop.Reset();
    }
}
