using System;
using Xunit;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters.Microsoft;
using Alvotor.DirectX.Stubs;

namespace Alvotor.DirectX.Tests {
    public class CodecAPITests {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so no test sees properties that
        /// another test added.
        /// </summary>
        private readonly CodecAPIFilterStandIn _filter = new CodecAPIFilterStandIn();

        private CodecAPI Wrap() {
            return new CodecAPI((IBaseFilter)_filter);
        }

        private object Value(Guid api) {
            object value;
            _filter.GetValue(api, out value);
            return value;
        }

        [Fact]
        public void IsSupportedAndIsModifiable_OnlySOkCounts() {
            // The third Add argument is the default and the fourth says whether the property may
            // be changed, as the reads below show. CodecAPI's type was added as not changeable, so
            // IsModifiable gives false while IsSupported gives true.
            _filter.Add(CodecAPIs.AVDecVideoCodecType, 1u, 0u, false);
            _filter.Add(CodecAPIs.AVDecVideoSWPowerLevel, 50u, 50u, true);
            CodecAPI codec = Wrap();

            Assert.True(codec.IsSupported(CodecAPIs.AVDecVideoCodecType));
            Assert.False(codec.IsModifiable(CodecAPIs.AVDecVideoCodecType));
            Assert.True(codec.IsModifiable(CodecAPIs.AVDecVideoSWPowerLevel));
            // DXVAMode was never added, so IsSupported gives false for it.
            Assert.False(codec.IsSupported(CodecAPIs.AVDecVideoDXVAMode));
        }

        [Fact]
        public void VideoDecodingSettings_GetGetDefaultAndSet() {
            _filter.Add(CodecAPIs.AVDecVideoAcceleration_H264, 1u, 1u, true);
            _filter.Add(CodecAPIs.AVDecVideoDropPicWithMissingRef, false, true, true);
            _filter.Add(CodecAPIs.AVDecVideoFastDecodeMode, 0u, 2u, true);
            _filter.Add(CodecAPIs.AVDecVideoSoftwareDeinterlaceMode, 2u, 3u, true);
            _filter.Add(CodecAPIs.AVDecVideoSWPowerLevel, 50u, 100u, true);
            _filter.Add(CodecAPIs.AVDecVideoThumbnailGenerationMode, false, false, true);
            _filter.Add(CodecAPIs.AVDecVideoH264ErrorConcealment, (byte)1, (byte)2, true);
            CodecAPI codec = Wrap();

            Assert.True(codec.Video_Acceleration_Get(CodecAPI.VideoAcceleration.H264));
            Assert.True(codec.Video_DropPicWithMissingRef_GetDefault());
            // FastDecodeMode's default 2u reads as DisableLF, while SoftwareDeinterlaceMode's
            // current 2u reads as BOB: the same number maps to a different member in each enum.
            Assert.Equal(CodecAPI.VideoFastDecodeMode.DisableLF, codec.Video_FastDecodeMode_GetDefault());
            Assert.Equal(CodecAPI.VideoSoftwareDeinterlaceMode.BOB, codec.Video_SoftwareDeinterlace_Get());
            Assert.Equal(100, codec.Video_SWPowerLevel_GetDefault());
            // Error concealment is stored as a byte; the current byte 1 reads as H264_Basic for
            // the H264 variant.
            Assert.Equal(CodecAPI.VideoErrorConcealment.H264_Basic, codec.Video_ErrorConcealment_Get(CodecAPI.VideoAcceleration.H264));

            Assert.True(codec.Video_Acceleration_Set(CodecAPI.VideoAcceleration.H264, false));
            Assert.True(codec.Video_DropPicWithMissingRef_Set(true));
            Assert.True(codec.Video_FastDecodeMode_Set(CodecAPI.VideoFastDecodeMode.Fastest));
            Assert.True(codec.Video_SoftwareDeinterlace_Set(CodecAPI.VideoSoftwareDeinterlaceMode.SmartBOB));
            Assert.True(codec.Video_SWPowerLevel_Set(CodecAPI.VideoSWPowerLevel.BatteryLife));
            Assert.True(codec.Video_ThumbnailGenerationMode_Set(true));
            Assert.True(codec.Video_ErrorConcealment_Set(CodecAPI.VideoAcceleration.H264, CodecAPI.VideoErrorConcealment.H264_Advanced));

            Assert.False(codec.Video_Acceleration_Get(CodecAPI.VideoAcceleration.H264));
            Assert.True(codec.Video_DropPicWithMissingRef_Get());
            Assert.Equal(CodecAPI.VideoFastDecodeMode.Fastest, codec.Video_FastDecodeMode_Get());
            Assert.Equal(CodecAPI.VideoSoftwareDeinterlaceMode.SmartBOB, codec.Video_SoftwareDeinterlace_Get());
            // BatteryLife was written as 0, although the default added above is 100.
            Assert.Equal(0, codec.Video_SWPowerLevel_Get());
            Assert.True(codec.Video_ThumbnailGenerationMode_Get());
            // H264_Advanced is checked on the raw stored value, which shows the write stayed a
            // byte 2.
            Assert.Equal((byte)2, Value(CodecAPIs.AVDecVideoH264ErrorConcealment));

            // These int overloads pass the number through as it is: 7 is stored as uint 7 and 75
            // reads back as 75.
            Assert.True(codec.Video_FastDecodeMode_Set(7));
            Assert.True(codec.Video_SWPowerLevel_Set(75));
            Assert.Equal(7u, Value(CodecAPIs.AVDecVideoFastDecodeMode));
            Assert.Equal(75, codec.Video_SWPowerLevel_Get());
        }

        [Fact]
        public void VideoStreamInformation_IsRead() {
            // Width sits in the high 16 bits and height in the low 16: 0x0500 is 1280 and 0x02D0
            // is 720. The aspect ratio below packs 0x0010 = 16 and 0x0009 = 9 the same way.
            _filter.Add(CodecAPIs.AVDecVideoImageSize, 0x050002D0u, 0u, false);
            _filter.Add(CodecAPIs.AVDecVideoPixelAspectRatio, 0x00100009u, 0u, false);
            // Stream information is added as not changeable. The codes 2, 2, 4 and 2 read as the
            // scan type, codec type, DXVA mode and bus encryption members asserted below.
            _filter.Add(CodecAPIs.AVDecVideoInputScanType, 2u, 0u, false);
            _filter.Add(CodecAPIs.AVDecVideoCodecType, 2u, 0u, false);
            _filter.Add(CodecAPIs.AVDecVideoDXVAMode, 4u, 0u, false);
            _filter.Add(CodecAPIs.AVDecVideoDXVABusEncryption, 2u, 0u, false);
            CodecAPI codec = Wrap();
            int width, height;

            Assert.True(codec.Video_ImageSize_Get(out width, out height));
            Assert.Equal(new[] { 1280, 720 }, new[] { width, height });
            Assert.True(codec.Video_PixelAspectRatio_Get(out width, out height));
            Assert.Equal(new[] { 16, 9 }, new[] { width, height });
            CodecAPI.VideoInputScanType scanType;
            Assert.True(codec.Video_InputScanType_Get(out scanType));
            Assert.Equal(CodecAPI.VideoInputScanType.Interlaced_UpperFieldFirst, scanType);
            Assert.Equal(CodecAPI.VideoCodecType.H264, codec.Video_CodecType_Get());
            Assert.Equal(CodecAPI.VideoDXVAMode.VLD, codec.Video_DXVAMode_Get());
            Assert.Equal(CodecAPI.VideoDXVABusEncryption.AES, codec.Video_DXVABusEncryption_Get());
        }

        [Fact]
        public void AudioInformation_IsRead() {
            // Channel count and sample rate read the current values, 6 and 48000, not the defaults
            // 2 and 44100.
            _filter.Add(CodecAPIs.AVAudioChannelCount, 6u, 2u, false);
            _filter.Add(CodecAPIs.AVAudioSampleRate, 48000u, 44100u, false);
            _filter.Add(CodecAPIs.AVDDSurroundMode, 2u, 0u, false);
            CodecAPI codec = Wrap();

            Assert.True(codec.Audio_ChannelCount_IsSupported());
            Assert.Equal(6, codec.Audio_ChannelCount_Get());
            Assert.Equal(48000, codec.Audio_SampleRate_Get());
            Assert.Equal(CodecAPI.AudioSurroundMode.Yes, codec.Audio_SurroundMode_Get());
        }

        [Fact]
        public void AudioCommonOutputFormat_MapsEachFormatToItsGuid() {
            // Output formats are kept as GUID strings in braces. The current value does not parse
            // as a GUID and reads as Unknown, while the default parses and maps to PCM_Headphones.
            _filter.Add(CodecAPIs.AVDecCommonOutputFormat, "not a guid",
                "{" + CodecAPIs.AVDecCommonOutputFormat_PCM_Headphones + "}", true);
            CodecAPI codec = Wrap();

            Assert.Equal(CodecAPI.AudioCommonOutputFormat.Unknown, codec.Audio_CommonOutputFormat_Get());
            Assert.Equal(CodecAPI.AudioCommonOutputFormat.PCM_Headphones, codec.Audio_CommonOutputFormat_GetDefault());

            Assert.True(codec.Audio_CommonOutputFormat_Set(CodecAPI.AudioCommonOutputFormat.SPDIF_Bitstream));
            // The write stores the format's GUID as a lowercase string in braces.
            Assert.Equal("{696e1d33-548f-4036-825f-7026c60011bd}", Value(CodecAPIs.AVDecCommonOutputFormat));
            Assert.Equal(CodecAPI.AudioCommonOutputFormat.SPDIF_Bitstream, codec.Audio_CommonOutputFormat_Get());

            // Set refuses Unknown: it gives false, and the stored string is left as the previous
            // write made it.
            Assert.False(codec.Audio_CommonOutputFormat_Set(CodecAPI.AudioCommonOutputFormat.Unknown));
            Assert.Equal("{696e1d33-548f-4036-825f-7026c60011bd}", Value(CodecAPIs.AVDecCommonOutputFormat));
        }

        [Fact]
        public void Reads_FallBackOnAnotherVariantTypeOrAnUnsupportedProperty() {
            // DropPicWithMissingRef, a bool in the test above, is stored as uint 1 here, and MPEG2
            // error concealment as uint rather than byte; both read as their fallbacks, false and
            // Unknown. MPEG2 acceleration holds uint 2 and a bool default, and both of those read
            // false.
            _filter.Add(CodecAPIs.AVDecVideoAcceleration_MPEG2, 2u, true, true);
            _filter.Add(CodecAPIs.AVDecVideoDropPicWithMissingRef, 1u, 1u, true);
            _filter.Add(CodecAPIs.AVDecVideoMPEG2ErrorConcealment, 1u, 1u, true);
            CodecAPI codec = Wrap();

            Assert.False(codec.Video_Acceleration_Get(CodecAPI.VideoAcceleration.MPEG2));
            Assert.False(codec.Video_Acceleration_GetDefault(CodecAPI.VideoAcceleration.MPEG2));
            Assert.False(codec.Video_DropPicWithMissingRef_Get());
            Assert.Equal(CodecAPI.VideoErrorConcealment.Unknown, codec.Video_ErrorConcealment_Get(CodecAPI.VideoAcceleration.MPEG2));
            // FastDecodeMode was never added, so every call on it gives its fallback: not
            // supported, Unknown, and a failed Set.
            Assert.False(codec.Video_FastDecodeMode_IsSupported());
            Assert.Equal(CodecAPI.VideoFastDecodeMode.Unknown, codec.Video_FastDecodeMode_Get());
            Assert.False(codec.Video_FastDecodeMode_Set(CodecAPI.VideoFastDecodeMode.Compliant));
            int width, height;
            CodecAPI.VideoInputScanType scanType;
            // With the property missing, these out-value methods return false.
            Assert.False(codec.Video_ImageSize_Get(out width, out height));
            Assert.False(codec.Video_PixelAspectRatio_Get(out width, out height));
            Assert.False(codec.Video_InputScanType_Get(out scanType));
        }

        [Fact]
        public void ErrorConcealment_IsAByteAndVC1IsNotAsked() {
            // The MPEG2 default byte 1 reads as MPEG2_On, and setting MPEG2_On writes byte 1.
            _filter.Add(CodecAPIs.AVDecVideoMPEG2ErrorConcealment, (byte)0, (byte)1, true);
            CodecAPI codec = Wrap();

            Assert.Equal(CodecAPI.VideoErrorConcealment.MPEG2_On, codec.Video_ErrorConcealment_GetDefault(CodecAPI.VideoAcceleration.MPEG2));
            Assert.True(codec.Video_ErrorConcealment_Set(CodecAPI.VideoAcceleration.MPEG2, CodecAPI.VideoErrorConcealment.MPEG2_On));
            Assert.Equal((byte)1, Value(CodecAPIs.AVDecVideoMPEG2ErrorConcealment));
            // Nothing is added for VC1, and its error concealment calls give Unknown or false.
            Assert.Equal(CodecAPI.VideoErrorConcealment.Unknown, codec.Video_ErrorConcealment_Get(CodecAPI.VideoAcceleration.VC1));
            Assert.False(codec.Video_ErrorConcealment_Set(CodecAPI.VideoAcceleration.VC1, CodecAPI.VideoErrorConcealment.MPEG2_Off));
            Assert.False(codec.Video_ErrorConcealment_IsSupported(CodecAPI.VideoAcceleration.VC1));
        }

        [Fact]
        public void IntOverloads_ThrowOutsideTheirRanges() {
            _filter.Add(CodecAPIs.AVDecVideoFastDecodeMode, 0u, 0u, true);
            _filter.Add(CodecAPIs.AVDecVideoSWPowerLevel, 0u, 0u, true);
            CodecAPI codec = Wrap();

            // -1 and 33 throw for FastDecodeMode, and -1 and 101 throw for SWPowerLevel, while the
            // earlier test accepted 7 and 75.
            Assert.Throws<ArgumentException>(() => codec.Video_FastDecodeMode_Set(-1));
            Assert.Throws<ArgumentException>(() => codec.Video_FastDecodeMode_Set(33));
            Assert.Throws<ArgumentException>(() => codec.Video_SWPowerLevel_Set(-1));
            Assert.Throws<ArgumentException>(() => codec.Video_SWPowerLevel_Set(101));
        }

        [Fact]
        public void Disposed_EveryCallGivesFalseOrItsFallback() {
            // Every property is added, so each call below could succeed on a live wrapper; after
            // Dispose the calls give false, Unknown or -1 instead.
            _filter.Add(CodecAPIs.AVDecVideoAcceleration_VC1, 1u, 1u, true);
            _filter.Add(CodecAPIs.AVDecVideoMPEG2ErrorConcealment, (byte)1, (byte)1, true);
            _filter.Add(CodecAPIs.AVDecCommonOutputFormat, "{" + CodecAPIs.AVDecCommonOutputFormat_PCM + "}", "", true);
            _filter.Add(CodecAPIs.AVAudioChannelCount, 2u, 2u, false);
            CodecAPI codec = Wrap();
            codec.Dispose();

            Assert.False(codec.IsSupported(CodecAPIs.AVDecVideoAcceleration_VC1));
            Assert.False(codec.Video_Acceleration_IsModifiable(CodecAPI.VideoAcceleration.VC1));
            Assert.False(codec.Video_Acceleration_Get(CodecAPI.VideoAcceleration.VC1));
            Assert.False(codec.Video_Acceleration_Set(CodecAPI.VideoAcceleration.VC1, false));
            Assert.Equal(CodecAPI.VideoErrorConcealment.Unknown, codec.Video_ErrorConcealment_Get(CodecAPI.VideoAcceleration.MPEG2));
            Assert.False(codec.Video_ErrorConcealment_Set(CodecAPI.VideoAcceleration.MPEG2, CodecAPI.VideoErrorConcealment.MPEG2_Off));
            Assert.Equal(CodecAPI.AudioCommonOutputFormat.Unknown, codec.Audio_CommonOutputFormat_Get());
            Assert.False(codec.Audio_CommonOutputFormat_Set(CodecAPI.AudioCommonOutputFormat.PCM_Stereo_Auto));
            // -1 is the channel count fallback, which no real count can be.
            Assert.Equal(-1, codec.Audio_ChannelCount_Get());
            Assert.Equal(1u, Value(CodecAPIs.AVDecVideoAcceleration_VC1));
            Assert.Equal((byte)1, Value(CodecAPIs.AVDecVideoMPEG2ErrorConcealment));
        }
    }
}
