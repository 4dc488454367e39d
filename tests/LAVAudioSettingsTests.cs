using System;
using Xunit;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters.LAV;
using Alvotor.DirectX.Stubs;

namespace Alvotor.DirectX.Tests {
    public class LAVAudioSettingsTests {
        private readonly LAVAudioDecoderStandIn _filter = new LAVAudioDecoderStandIn();

        [Fact]
        public void Settings_RoundTripThroughTheFilter() {
            LAVAudioSettings settings = new LAVAudioSettings((IBaseFilter)_filter);
            settings.DynamicRangeCompression = true;
            settings.DynamicRangeCompressionLevel = 75;
            settings.SetCodecEnabled(LAVAudioCodec.FLAC, false);
            settings.SetBitstreaming(LAVBitstreamCodec.DTSHD, true);
            settings.DTSFramingForAllDTS = true;
            settings.AutoAVSync = true;
            settings.OutputStandardLayout = true;
            settings.ExpandMono = true;
            settings.Expand61to71 = true;
            settings.AllowRawSPDIFInput = true;
            settings.SetOutputFormat(LAVAudioSampleFormat.SampleFormatU8, false);
            settings.AudioDelay = true;
            settings.AudioDelayTime = 120;

            Assert.True(settings.DynamicRangeCompression);
            Assert.Equal(75, settings.DynamicRangeCompressionLevel);
            Assert.False(settings.IsCodecEnabled(LAVAudioCodec.FLAC));
            // AAC was not switched off, so it still reads enabled beside the disabled FLAC.
            // Likewise AC3 is not bitstreamed and 24-bit output stays on.
            Assert.True(settings.IsCodecEnabled(LAVAudioCodec.AAC));
            Assert.True(settings.IsBitstreaming(LAVBitstreamCodec.DTSHD));
            Assert.False(settings.IsBitstreaming(LAVBitstreamCodec.AC3));
            Assert.True(settings.DTSFramingForAllDTS && settings.AutoAVSync && settings.OutputStandardLayout);
            Assert.True(settings.ExpandMono && settings.Expand61to71 && settings.AllowRawSPDIFInput);
            Assert.False(settings.GetOutputFormat(LAVAudioSampleFormat.SampleFormatU8));
            Assert.True(settings.GetOutputFormat(LAVAudioSampleFormat.SampleFormat24));
            Assert.True(settings.AudioDelay);
            Assert.Equal(120, settings.AudioDelayTime);

            settings.SetRuntimeConfig(true);
            Assert.False(settings.DynamicRangeCompression);
            Assert.True(settings.IsCodecEnabled(LAVAudioCodec.FLAC));
            Assert.False(settings.ExpandMono);
        }

        [Fact]
        public void Status_ReportsTheStreamTheFilterDecodes() {
            _filter.SetDecodeDetails("truehd", "s24", 8, 48000, 0x63F);
            _filter.SetOutputDetails("s32", 8, 48000, 0x63F);
            // Only 32-bit is added to the supported formats, so 16-bit reads as unsupported.
            _filter.SupportedSampleFormats.Add(LAVAudioSampleFormat.SampleFormat32);
            _filter.ChannelVolumes = new float[] { -12.5f, -20.0f };
            LAVAudioStatus status = new LAVAudioStatus((IBaseFilter)_filter);

            Assert.True(status.IsSampleFormatSupported(LAVAudioSampleFormat.SampleFormat32));
            Assert.False(status.IsSampleFormatSupported(LAVAudioSampleFormat.SampleFormat16));
            LAVAudioDecodeDetails decode = status.GetDecodeDetails();
            Assert.Equal(new object[] { "truehd", "s24", 8, 48000, 0x63F },
                new object[] { decode.Codec, decode.DecodeFormat, decode.NumberOfChannels, decode.SampleRate, decode.ChannelMask });
            LAVAudioOutputDetails output = status.GetOutputDetails();
            Assert.Equal(new object[] { "s32", 8, 48000, 0x63F },
                new object[] { output.OutputFormat, output.NumberOfChannels, output.SampleRate, output.ChannelMask });

            status.EnableVolumeStats();
            // Averages are read by channel index, so index 1 gives the second volume, -20.0. Once
            // stats are disabled, the wrapper gives 0.0.
            Assert.Equal(-20.0f, status.GetChannelVolumeAverage(1));
            status.DisableVolumeStats();
            Assert.Equal(0.0f, status.GetChannelVolumeAverage(1));
        }

        [Fact]
        public void Constructors_RefuseANullFilterOrOneWithoutTheInterface() {
            Assert.Throws<ArgumentNullException>(() => new LAVAudioSettings((IBaseFilter)null));
            Assert.Throws<ArgumentNullException>(() => new LAVAudioStatus((IBaseFilter)null));
            Assert.Throws<ArgumentException>(() => new LAVAudioSettings(new LAVSplitterStandIn()));
            Assert.Throws<ArgumentException>(() => new LAVAudioStatus(new LAVSplitterStandIn()));
        }

        [Fact]
        public void PairedSettings_SettingOneHalfKeepsTheOtherHalfInTheFilter() {
            _filter.SetDRC(true, 40);
            _filter.SetAudioDelay(true, 100);
            // Compression and delay are each an enabled flag and a value set in one filter call.
            // Each change goes through a new wrapper, so the unchanged flag, true, has to come
            // from the filter and not from anything a wrapper remembered.
            new LAVAudioSettings((IBaseFilter)_filter).DynamicRangeCompressionLevel = 60;
            new LAVAudioSettings((IBaseFilter)_filter).AudioDelayTime = 250;
            AssertPair(_filter.GetDRC, true, 60);
            AssertPair(_filter.GetAudioDelay, true, 250);

            _filter.SetDRC(false, 40);
            _filter.SetAudioDelay(false, 100);
            // Here the flag changes, and the values 40 and 100 set earlier on the filter must
            // survive.
            new LAVAudioSettings((IBaseFilter)_filter).DynamicRangeCompression = true;
            new LAVAudioSettings((IBaseFilter)_filter).AudioDelay = true;
            AssertPair(_filter.GetDRC, true, 40);
            AssertPair(_filter.GetAudioDelay, true, 100);
        }

        private delegate int PairRead(out bool enabled, out int value);

        private static void AssertPair(PairRead read, bool enabled, int value) {
            bool filterEnabled;
            int filterValue;
            read(out filterEnabled, out filterValue);
            Assert.Equal(enabled, filterEnabled);
            Assert.Equal(value, filterValue);
        }

        [Fact]
        public void Disposed_GettersGiveFallbacksAndSettersChangeNothing() {
            _filter.SetDecodeDetails("ac3", "s16", 6, 48000, 0x3F);
            _filter.EnableVolumeStats();
            _filter.ChannelVolumes = new float[] { -3.0f };
            LAVAudioSettings settings = new LAVAudioSettings((IBaseFilter)_filter);
            LAVAudioStatus status = new LAVAudioStatus((IBaseFilter)_filter);
            settings.Dispose();
            status.Dispose();

            settings.ExpandMono = true;
            settings.SetCodecEnabled(LAVAudioCodec.AC3, false);
            settings.DynamicRangeCompressionLevel = 50;
            status.DisableVolumeStats();
            Assert.False(_filter.GetExpandMono());
            Assert.True(_filter.GetFormatConfiguration(LAVAudioCodec.AC3));
            AssertPair(_filter.GetDRC, false, 0);

            Assert.False(settings.IsCodecEnabled(LAVAudioCodec.AC3) || settings.AutoAVSync || settings.AudioDelay);
            Assert.Equal(0, settings.DynamicRangeCompressionLevel);
            Assert.Equal(0, settings.AudioDelayTime);
            Assert.Null(status.GetDecodeDetails());
            Assert.Null(status.GetOutputDetails());
            Assert.Equal(0.0f, status.GetChannelVolumeAverage(0));
            float volume;
            Assert.Equal(0, _filter.GetChannelVolumeAverage(0, out volume));
        }
    }
}
