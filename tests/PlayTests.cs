/*
 * Drives playing a card: a click and a player button start an intent, whose package, component,
 * request code and extras are checked. A faked player result stores a position that the next play
 * resumes from. The tests change the shared Device and Statics.VideoPositions state.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidStub;
using Xunit;

namespace FenbeVio.Tests
{
    [Collection("App")]
    public class PlayTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so each test starts with row 1 present and no
        /// player installed, and adds the packages it needs.
        /// </summary>
        public PlayTests(App app)
        {
            App.Catalogue();
            Device.Installed.Clear();
        }

        /// <summary>
        /// Sets the API level back to 34 after each test, since some tests lower it.
        /// </summary>
        public void Dispose() => Device.ApiLevel = 34;

        private static Intent Play(int row, int column, string player)
        {
            Device.Click(row, column);
            Device.Press(player);
            return Device.Started.Intent;
        }

        private static void ReturnFromVlc(long position) =>
            Device.Return(Result.Ok, new Intent("org.videolan.vlc.player.result").PutExtra("extra_position", position));

        [Fact]
        public void VlcGetsTitleAndRequestCodeAndAComponentOnlyBelowTiramisu()
        {
            Device.Installed.Add("org.videolan.vlc");
            Device.ApiLevel = 32;
            var intent = Play(1, 1, "VLC");
            Assert.Equal("Toast: Open Северный ветер / North Wind / 2019", Device.Lines[^3]);
            // 101 matches the card's file 101.mkv, and below API level 33 the intent also names
            // VLC's player activity.
            Assert.Equal(101, Device.Started.RequestCode);
            Assert.StartsWith("Intent { act=android.intent.action.VIEW dat=http://10.77.0.2:8080/101.mkv typ=video/* pkg=org.videolan.vlc "
                              + "cmp=org.videolan.vlc/org.videolan.vlc.gui.video.VideoPlayerActivity extras={title=Северный ветер , ", intent.ToString());
            Device.ApiLevel = 33;
            Assert.Null(Play(1, 1, "VLC").Component);
        }

        [Fact]
        public void VlcResultIsResumedAlsoAfterPositionsAreLoadedAgain()
        {
            Device.Installed.Add("org.videolan.vlc");
            Play(1, 1, "VLC");
            ReturnFromVlc(90000);
            Assert.Equal(90000, Play(1, 1, "VLC").GetLongExtra("position", 0));
            // A new VideoPositions that loads from storage must still give 90000, so the position
            // was stored and not only held in memory.
            Statics.VideoPositions = new Movie.VideoPositions();
            Statics.VideoPositions.LoadVideoPosition();
            Assert.Equal(90000, Play(1, 1, "VLC").GetLongExtra("position", 0));
        }

        [Fact]
        public void VimuResultIsResumed()
        {
            Device.Installed.Add("net.gtvbox.vimuhd");
            Play(1, 2, "ViMu");
            // ViMu reports "position" with a cancelled result, and the next play passes it back as
            // "startfrom", with request code 102 for card 1.2.
            Device.Return(Result.Canceled, new Intent("net.gtvbox.vimuhd.result").PutExtra("position", 4000));
            var intent = Play(1, 2, "ViMu");
            Assert.Equal(("net.gtvbox.vimuhd", 102, 4000), (intent.Package, Device.Started.RequestCode, intent.GetIntExtra("startfrom", 0)));
        }

        [Fact]
        public void VimuFallsBackToVideoplayerThenToastsWhenNeitherIsInstalled()
        {
            Device.Installed.Add("net.gtvbox.videoplayer");
            Assert.Equal("net.gtvbox.videoplayer", Play(1, 2, "ViMu").Package);
            Device.Installed.Clear();
            Play(1, 2, "ViMu");
            Assert.Equal("Toast: ViMu Player не установлен!", Device.Lines[^1]);
        }

        [Fact]
        public void TutorialCardPlaysTheTutorial()
        {
            Device.Installed.Add("org.videolan.vlc");
            var intent = Play(2, 1, "VLC");
            Assert.Equal("Toast: Open tutorial .....", Device.Lines[^3]);
            // The tutorial card uses request code -100 rather than a card's number.
            Assert.Equal(-100, Device.Started.RequestCode);
            Assert.StartsWith("Intent { act=android.intent.action.VIEW dat=https://media.example/tutorial.avi typ=video/* pkg=org.videolan.vlc extras={title=Kino & more TUTORIAL, ", intent.ToString());
        }

        [Fact]
        public void WritingAPositionDropsEntriesOlderThanFourteenDays()
        {
            Device.Installed.Add("org.videolan.vlc");
            Statics.VideoPositions.VideoPositionsList.Clear();
            // One entry is exactly 14 days old and one is 15: writing a new position keeps the
            // first, drops the second and appends card 101.
            foreach (var days in new[] { 14, 15 })
                Statics.VideoPositions.VideoPositionsList.Add(new Movie.VideoPositions.VideoPositionsStruct { Id = $"{days} days", Date = DateTime.Now.Date.AddDays(-days) });
            Play(1, 1, "VLC");
            ReturnFromVlc(5000);
            Assert.Equal(["14 days", "101"], Statics.VideoPositions.VideoPositionsList.Select(p => p.Id));
        }
    }
}
