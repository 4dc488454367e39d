/*
 * Checks that LAVVideoSettings and LAVVideoStatus, each wrapped around the same _filter object
 * cast to IBaseFilter, pass values to and from that filter. Values set through the settings
 * wrapper are read back through it, and some are also checked directly on _filter.
 * SetRuntimeConfig(true) puts some settings back to their defaults. After Dispose, getters return
 * fixed fallback values and setters leave the filter as it was.
 */
using System;
using Xunit;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters.LAV;
using Alvotor.DirectX.Stubs;

namespace Alvotor.DirectX.Tests {
    public class LAVVideoSettingsTests {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so every test starts with a
        /// fresh _filter and an empty PresentHWAccelerations list.
        /// </summary>
        private readonly LAVVideoDecoderStandIn _filter = new LAVVideoDecoderStandIn();

        [Fact]
        public void Settings_RoundTripThroughTheFilter() {
            // Getters on the wrapper read from _filter, so every assertion below shows a value
            // that reached the filter and came back.
            LAVVideoSettings settings = new LAVVideoSettings((IBaseFilter)_filter);
            settings.SetCodecEnabled(LAVVideoCodec.HEVC, false);
            settings.NumberOfThreads = 4;
            settings.UseStreamAspectRatio = true;
            settings.SetOutputFormat(LAVOutputPixelFormat.RGB24, false);
            settings.OutputLevel = ConvertYUVtoRGB.Full;
            settings.DeinterlaceFieldOrder = LAVDeinterlaceFieldOrder.BottomFieldFirst;
            settings.AggressiveDeinterlacing = true;
            settings.ForceDeinterlacing = true;
            settings.HardwareDeinterlaceMode = LAVHWDeinterlaceMode.Hardware;
            settings.HardwareDeinterlaceOutput = LAVDeinterlaceOutput.FramePerTwoFields;
            settings.HardwareDeinterlaceHighQuality = true;
            settings.SoftwareDeinterlaceMode = LAVSWDeinterlaceMode.BWDIF;
            settings.SoftwareDeinterlaceOutput = LAVDeinterlaceOutput.FramePerTwoFields;
            settings.DeinterlaceTreatAsProgressive = true;
            settings.HardwareAcceleration = LAVHWAcceleration.D3D11;
            settings.SetCodecHWAcceleration(LAVVideoHWCodec.HEVC, true);
            settings.OutputDitheringMode = LAVDitherMode.Random;
            settings.UseMSWMV9Decoder = true;

            Assert.False(settings.IsCodecEnabled(LAVVideoCodec.HEVC));
            // H264 was never touched, so it still reads enabled; disabling HEVC changes only that
            // codec.
            Assert.True(settings.IsCodecEnabled(LAVVideoCodec.H264));
            Assert.Equal(4, settings.NumberOfThreads);
            Assert.True(settings.UseStreamAspectRatio);
            Assert.False(settings.GetOutputFormat(LAVOutputPixelFormat.RGB24));
            // Only RGB24 was switched off, so NV12 keeps its default of on.
            Assert.True(settings.GetOutputFormat(LAVOutputPixelFormat.NV12));
            Assert.Equal(ConvertYUVtoRGB.Full, settings.OutputLevel);
            Assert.Equal(LAVDeinterlaceFieldOrder.BottomFieldFirst, settings.DeinterlaceFieldOrder);
            Assert.True(settings.AggressiveDeinterlacing && settings.ForceDeinterlacing);
            Assert.Equal(LAVHWDeinterlaceMode.Hardware, settings.HardwareDeinterlaceMode);
            Assert.Equal(LAVDeinterlaceOutput.FramePerTwoFields, settings.HardwareDeinterlaceOutput);
            Assert.True(settings.HardwareDeinterlaceHighQuality);
            Assert.Equal(LAVSWDeinterlaceMode.BWDIF, settings.SoftwareDeinterlaceMode);
            Assert.Equal(LAVDeinterlaceOutput.FramePerTwoFields, settings.SoftwareDeinterlaceOutput);
            Assert.True(settings.DeinterlaceTreatAsProgressive);
            Assert.Equal(LAVHWAcceleration.D3D11, settings.HardwareAcceleration);
            Assert.True(settings.IsCodecHWAccelerated(LAVVideoHWCodec.HEVC));
            // Hardware acceleration was turned on only for HEVC, so H264 still reads off.
            Assert.False(settings.IsCodecHWAccelerated(LAVVideoHWCodec.H264));
            Assert.Equal(LAVDitherMode.Random, settings.OutputDitheringMode);
            Assert.True(settings.UseMSWMV9Decoder);

            // After SetRuntimeConfig(true), HEVC reads enabled again and acceleration reads None,
            // although both were changed above.
            settings.SetRuntimeConfig(true);
            Assert.True(settings.IsCodecEnabled(LAVVideoCodec.HEVC));
            Assert.Equal(LAVHWAcceleration.None, settings.HardwareAcceleration);
        }

        [Fact]
        public void Status_GivesTheActiveDecodersName() {
            LAVVideoStatus status = new LAVVideoStatus((IBaseFilter)_filter);
            // The status wrapper reads from the same filter, and it returns null until a decoder
            // name has been set.
            Assert.Null(status.GetActiveDecoderName());
            _filter.SetActiveDecoderName("avcodec");
            Assert.Equal("avcodec", status.GetActiveDecoderName());
        }

        [Fact]
        public void NumberOfThreads_ANegativeCountIsSentAsZero() {
            LAVVideoSettings settings = new LAVVideoSettings((IBaseFilter)_filter);
            settings.NumberOfThreads = 8;
            settings.NumberOfThreads = -3;
            // The filter reads 0, not 8 and not -3, so a negative count replaces the earlier value
            // with zero. The check reads _filter directly.
            Assert.Equal(0, _filter.GetNumThreads());
        }

        [Fact]
        public void CanHardwareAccelerate_TellsAbsentPresentAndChosen() {
            _filter.PresentHWAccelerations.Add(LAVHWAcceleration.CUDA);
            _filter.PresentHWAccelerations.Add(LAVHWAcceleration.D3D11);
            LAVVideoSettings settings = new LAVVideoSettings((IBaseFilter)_filter);
            settings.HardwareAcceleration = LAVHWAcceleration.D3D11;

            // QuickSync is not in the present list, so it reads Unsupported. CUDA is present but
            // not chosen, so it reads Supported. D3D11 is present and chosen, so it reads Active.
            Assert.Equal(LAVHWAccelerationStatus.Unsupported, settings.CanHardwareAccelerate(LAVHWAcceleration.QuickSync));
            Assert.Equal(LAVHWAccelerationStatus.Supported, settings.CanHardwareAccelerate(LAVHWAcceleration.CUDA));
            Assert.Equal(LAVHWAccelerationStatus.Active, settings.CanHardwareAccelerate(LAVHWAcceleration.D3D11));
        }

        [Fact]
        public void Disposed_GettersGiveFallbacksAndSettersChangeNothing() {
            // The filter gets its values before the wrappers are built, so any later change or any
            // read that matches them would come from the filter.
            _filter.SetActiveDecoderName("dxva2cb");
            _filter.PresentHWAccelerations.Add(LAVHWAcceleration.CUDA);
            _filter.SetHWAccel(LAVHWAcceleration.CUDA);
            _filter.SetHWAccelDeintMode(LAVHWDeinterlaceMode.Hardware);
            _filter.SetNumThreads(6);
            LAVVideoSettings settings = new LAVVideoSettings((IBaseFilter)_filter);
            LAVVideoStatus status = new LAVVideoStatus((IBaseFilter)_filter);
            settings.Dispose();
            status.Dispose();

            settings.NumberOfThreads = 2;
            settings.OutputDitheringMode = LAVDitherMode.Random;
            settings.SetCodecEnabled(LAVVideoCodec.VP9, false);
            settings.SetRuntimeConfig(true);
            // The setters run after Dispose, but the filter keeps 6 threads, its Ordered dither
            // mode and VP9 enabled.
            Assert.Equal(6, _filter.GetNumThreads());
            Assert.Equal(LAVDitherMode.Ordered, _filter.GetDitherMode());
            Assert.True(_filter.GetFormatConfiguration(LAVVideoCodec.VP9));

            // Each getter returns a fallback, not the filter's value. For example, it reads Weave
            // although the filter holds Hardware, and it reads 0 threads although the filter holds
            // 6.
            Assert.Equal(LAVHWDeinterlaceMode.Weave, settings.HardwareDeinterlaceMode);
            Assert.Equal(LAVDeinterlaceOutput.FramePerField, settings.SoftwareDeinterlaceOutput);
            Assert.Equal(LAVSWDeinterlaceMode.None, settings.SoftwareDeinterlaceMode);
            Assert.Equal(LAVHWAcceleration.None, settings.HardwareAcceleration);
            Assert.Equal(LAVHWAccelerationStatus.Unsupported, settings.CanHardwareAccelerate(LAVHWAcceleration.CUDA));
            // The fallback for dithering is Random, although the filter holds Ordered.
            Assert.Equal(LAVDitherMode.Random, settings.OutputDitheringMode);
            Assert.Equal(LAVDeinterlaceFieldOrder.Auto, settings.DeinterlaceFieldOrder);
            Assert.Equal(ConvertYUVtoRGB.Auto, settings.OutputLevel);
            // VP9 reads disabled here, although the filter still has it enabled.
            Assert.False(settings.IsCodecEnabled(LAVVideoCodec.VP9) || settings.ForceDeinterlacing);
            Assert.Equal(0, settings.NumberOfThreads);
            Assert.Null(status.GetActiveDecoderName());
        }
    }
}
