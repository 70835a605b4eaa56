/*
 * Exercises the player app's local storage and notice parts on temporary files: FileManager with
 * its numbered copies, CollectionSerializer, BannerRotator, the merging message list and the
 * client ini watcher. The message test and the settings test both use AppSettings, which is one
 * file per process. For that reason the message test adds the notice type it switched off back
 * into the settings and saves them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.Business.FileManager;
using DaldaFen.AldaRex.PlayerApp.UI.Business.FileWatcher;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Banners;
using DaldaFen.AldaRex.WebAPI.Models.Banners;
using DevExpress.Mvvm;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    /// <summary>The notices read the app's settings, which the sign-in tests share.</summary>
    [Collection("Db")]
    public class AppStorageTests
    {
        /// <summary>
        /// Each call makes a new empty directory under the temp path, so the file tests never see
        /// each other's files.
        /// </summary>
        private static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "playerapp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void FileManagerFallsBackToOlderCopyWhenNewestIsCorrupt()
        {
            string file = Path.Combine(NewDirectory(), "list.xml");
            CollectionSerializer<string> serializer = new CollectionSerializer<string>();
            // The loader throws on an empty list because CollectionSerializer returns an empty
            // list for an unreadable file, as the next test shows. Without the throw, FileManager
            // would accept the broken copy instead of trying another one.
            FileManager<List<string>> manager = new FileManager<List<string>>(file, path => { var x = serializer.Deserialize(path); if (x.Count == 0) throw new InvalidDataException(); return x; }, (path, value) => serializer.Serialize(path, value), 2);
            manager.Save(new List<string> { "first" });
            manager.Save(new List<string> { "second" });
            // The copy with suffix 1 is overwritten with text that is not XML. The reload still
            // yields the earlier save, so the manager moved past the broken copy.
            File.WriteAllText(Path.ChangeExtension(file, null) + "1.xml", "not xml");

            FileManager<List<string>> again = new FileManager<List<string>>(file, path => { var x = serializer.Deserialize(path); if (x.Count == 0) throw new InvalidDataException(); return x; }, (path, value) => serializer.Serialize(path, value), 2);

            Assert.Equal(new[] { "first" }, again.Get);
        }

        [Fact]
        public void CollectionSerializerRoundTripsAndResetsUnreadableFile()
        {
            string file = Path.Combine(NewDirectory(), "items.xml");
            CollectionSerializer<int> serializer = new CollectionSerializer<int>();
            // The round trip keeps the items in their order.
            serializer.Serialize(file, new List<int> { 3, 1, 2 });
            Assert.Equal(new[] { 3, 1, 2 }, serializer.Deserialize(file));

            File.WriteAllText(file, "<broken");
            // Both reads of the broken file give an empty list rather than an exception, and the
            // second read does so as well.
            Assert.Empty(serializer.Deserialize(file));
            Assert.Empty(serializer.Deserialize(file));
        }

        [Fact]
        public void BannerRotatorCyclesAndClears()
        {
            BannerRotator rotator = new BannerRotator();
            // Next returns null while no banners are set.
            Assert.Null(rotator.Next());
            AdvBannerModel a = new AdvBannerModel { Url = "a" }, b = new AdvBannerModel { Url = "b" }, c = new AdvBannerModel { Url = "c" };
            rotator.SetBanners(new List<AdvBannerModel> { a, b, c });

            // The first Next after SetBanners returns the second banner, and the rotation then
            // wraps around: b, c, a, b.
            Assert.Equal(new[] { b, c, a, b }, new[] { rotator.Next(), rotator.Next(), rotator.Next(), rotator.Next() });
            rotator.SetBanners(new List<AdvBannerModel>());
            Assert.Null(rotator.Next());
        }

        [Fact]
        public void MessagesMergeRepeatedNoticesAndShowThemAgain()
        {
            MessageViewModel messages = MessageViewModel.Create();
            // The notices share type and text, so the later one merges into this one instead of
            // adding a row.
            Message first = Message.Create("AuditAndHH*01 Mar 2024*05 Mar 2024*", MessageTypeEnum.NoData);
            messages.AddMessage(first);
            messages.MarkAsRemoved(first);
            Assert.False(first.IsVisible);

            Message again = Message.Create("AuditAndHH*01 Mar 2024*05 Mar 2024*", MessageTypeEnum.NoData);
            again.DateTime = first.DateTime.AddMinutes(1);
            messages.AddMessage(again);
            messages.AddMessage(Message.Create("other", MessageTypeEnum.NoData));

            // There are two rows: the merged notice and the "other" one. The merge makes the
            // removed notice visible again and moves it to the later time.
            Assert.Equal(2, messages.Messages.Count);
            Assert.True(first.IsVisible);
            Assert.Equal(again.DateTime, first.DateTime);

            // "Don't show again" switches the type off: a new notice of it is not shown.
            first.DontShowAgain = true;
            messages.MarkAsRemoved(first);
            messages.AddMessage(Message.Create("third", MessageTypeEnum.NoData));
            Assert.Equal(2, messages.Messages.Count);
            // The notice type is added back to the visible types and saved, because the settings
            // are shared with the other tests in the collection.
            AppSettings.Instance.VisibleNotificationTypes.Add((int)MessageTypeEnum.NoData);
            AppSettings.Save();
        }

        [Fact]
        public void IniWatcherSeesTheClientSettingsChange()
        {
            string ini = Path.Combine(NewDirectory(), "user.ini");
            File.WriteAllText(ini, "[Options]\nSaveMyHands=1\nSaveMyHandsPath=C:\\hands\nSaveMyTournSummaries=0\n");
            PokerStarsIniFileWatcherNew watcher = new PokerStarsIniFileWatcherNew();
            watcher.StartWatching(ini);
            // StartWatching reads the file at once. SaveMyTournSummariesPath, a key the file
            // lacks, reads as null.
            Assert.True(watcher.SaveMyHands);
            Assert.Equal("C:\\hands", watcher.SaveMyHandsPath);
            Assert.False(watcher.SaveMyTournSummaries);
            Assert.Null(watcher.SaveMyTournSummariesPath);

            using (ManualResetEventSlim changed = new ManualResetEventSlim())
            {
                watcher.SaveMyHandsPathChanged += () => changed.Set();
                File.WriteAllText(ini, "[Options]\nSaveMyHands=0\nSaveMyHandsPath=C:\\other\n");
                // The event comes from the file change, so the test waits up to ten seconds for it
                // instead of checking at once.
                Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
            }
            watcher.StopWatching();
            // The values picked up on the change remain after StopWatching.
            Assert.False(watcher.SaveMyHands);
            Assert.Equal("C:\\other", watcher.SaveMyHandsPath);
        }
    }

    /// <summary>The app's settings are one file per process, shared with the sign-in tests.</summary>
    [Collection("Db")]
    public class AppSettingsTests
    {
        [Fact]
        public void SettingsAreSavedAndLoadedAgainThroughFileManager()
        {
            AppSettings.Instance.Username = "hero";
            AppSettings.Instance.Password = "secret";
            AppSettings.Save();

            string file = Path.Combine(AppGlobal.SETTINGS_FOLDER_PATH, "HyperTrackerSettings.xml");
            // The saved numbered copy must not hold the password as it was typed.
            Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(AppGlobal.SETTINGS_FOLDER_PATH, "HyperTrackerSettings1.xml")));
            XmlSerializer serializer = new XmlSerializer(typeof(AppSettings), new[] { typeof(BindableBase), typeof(CHSetup) });
            // The save delegate does nothing, so this manager only reads. The serializer lists
            // BindableBase and CHSetup as extra types so it can read the settings, and it gives
            // the typed password back.
            FileManager<AppSettings> reloaded = new FileManager<AppSettings>(file, path => { using (var reader = new StreamReader(path)) return (AppSettings)serializer.Deserialize(reader); }, (path, value) => { }, 2);

            Assert.Equal("hero", reloaded.Get.Username);
            Assert.Equal("secret", reloaded.Get.Password);
        }
    }
}
