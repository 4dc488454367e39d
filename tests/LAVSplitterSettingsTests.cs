using System;
using Xunit;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters.LAV;
using Alvotor.DirectX.Stubs;

namespace Alvotor.DirectX.Tests {
    public class LAVSplitterSettingsTests {
        private readonly LAVSplitterStandIn _filter = new LAVSplitterStandIn("matroska", "mp4", "mpegts");

        [Fact]
        public void Settings_RoundTripThroughTheFilter() {
            LAVSplitterSettings settings = new LAVSplitterSettings((IBaseFilter)_filter);
            // Preferred languages start as null, not as an empty string, and go back to null after
            // SetRuntimeConfig(true).
            Assert.Null(settings.PreferredLanguages);
            settings.PreferredLanguages = "eng,ger";
            settings.PreferredSubtitleLanguages = "eng";
            settings.SubtitleSelectionMode = LAVSubtitleMode.ForcedOnly;
            settings.SubtitlePgsForcedStream = true;
            settings.SubtitlePgsOnlyForced = true;
            settings.DemuxSubstreamsSeperately = true;
            settings.VC1TimestampCorrection = VC1TimestampMode.Auto;
            settings.VideoStreamParsing = true;
            settings.RemoveAudioOnStreamSwitch = true;
            settings.SetFormatEnabled("mp4", false);
            settings.AdvancedSubtitleConfiguration = "eng:ger";

            Assert.Equal("eng,ger", settings.PreferredLanguages);
            Assert.Equal("eng", settings.PreferredSubtitleLanguages);
            Assert.Equal(LAVSubtitleMode.ForcedOnly, settings.SubtitleSelectionMode);
            Assert.True(settings.SubtitlePgsForcedStream && settings.SubtitlePgsOnlyForced);
            Assert.True(settings.DemuxSubstreamsSeperately && settings.VideoStreamParsing && settings.RemoveAudioOnStreamSwitch);
            Assert.Equal(VC1TimestampMode.Auto, settings.VC1TimestampCorrection);
            Assert.False(settings.IsFormatEnabled("mp4"));
            Assert.True(settings.IsFormatEnabled("matroska"));
            Assert.Equal("eng:ger", settings.AdvancedSubtitleConfiguration);

            settings.SetRuntimeConfig(true);
            Assert.Null(settings.PreferredLanguages);
            // The runtime-config reset also enables mp4 again.
            Assert.True(settings.IsFormatEnabled("mp4"));
        }

        /// <summary>
        /// Native 1 and 2 map to Always and Auto, and 7, which matches neither, reads as None.
        /// </summary>
        [Theory]
        [InlineData(1, VC1TimestampMode.Always)]
        [InlineData(2, VC1TimestampMode.Auto)]
        [InlineData(7, VC1TimestampMode.None)]
        public void VC1TimestampCorrection_MapsTheNativeCode(int native, VC1TimestampMode mode) {
            LAVSplitterSettings settings = new LAVSplitterSettings((IBaseFilter)_filter);
            _filter.SetVC1TimestampMode(native);
            Assert.Equal(mode, settings.VC1TimestampCorrection);
        }

        [Fact]
        public void VC1TimestampCorrection_SendsTheEnumsNumber() {
            // Writing goes the other way by the enum's number, so Always gives 1.
            new LAVSplitterSettings((IBaseFilter)_filter).VC1TimestampCorrection = VC1TimestampMode.Always;
            Assert.Equal(1, _filter.GetVC1TimestampMode());
        }

        [Fact]
        public void IsFormatEnabled_AnUnknownFormatReadsFalse() {
            LAVSplitterSettings settings = new LAVSplitterSettings((IBaseFilter)_filter);
            settings.SetFormatEnabled("avi", true);
            Assert.False(settings.IsFormatEnabled("avi"));
        }

        [Fact]
        public void Disposed_GettersGiveTheirFallbacks() {
            LAVSplitterSettings settings = new LAVSplitterSettings((IBaseFilter)_filter);
            settings.PreferredLanguages = "eng";
            settings.AdvancedSubtitleConfiguration = "eng:ger";
            settings.SubtitleSelectionMode = LAVSubtitleMode.Advanced;
            settings.Dispose();

            // After Dispose, the string getters give null except PreferredSubtitleLanguages, which
            // gives an empty string. The mode falls back to Default and formats to false, whatever
            // was set before.
            Assert.Null(settings.PreferredLanguages);
            Assert.Null(settings.AdvancedSubtitleConfiguration);
            Assert.Equal("", settings.PreferredSubtitleLanguages);
            Assert.Equal(LAVSubtitleMode.Default, settings.SubtitleSelectionMode);
            Assert.False(settings.IsFormatEnabled("matroska"));
        }
    }
}
