using System;
using Microsoft.Win32;

using Alvotor.DirectX.DirectShowLib;
using Alvotor.DirectX.Filters;
using Alvotor.DirectX.Filters.LAV;
using Alvotor.DirectX.Filters.Microsoft;
using Alvotor.DirectX.Stubs;

namespace Alvotor.DirectX.Example {
    /// <summary>
    /// Configures each filter through the library and prints what it reads back. The filters are
    /// the stand-ins from stubs/, since the native ones cannot run here.
    /// </summary>
    public static class Program {
        public static void Main() {
            //
            // LAV audio decoder
            LAVAudioDecoderStandIn audioFilter = new LAVAudioDecoderStandIn();
            audioFilter.SetDecodeDetails("dts", "s32", 6, 48000, 0x3F);
            audioFilter.SetOutputDetails("s24", 6, 48000, 0x3F);
            audioFilter.SupportedSampleFormats.Add(LAVAudioSampleFormat.SampleFormat24);
            audioFilter.ChannelVolumes = new float[] { -18.5f, -19.0f };
            using (LAVAudioSettings audio = new LAVAudioSettings((IBaseFilter)audioFilter)) {
                audio.SetBitstreaming(LAVBitstreamCodec.DTS, true);
                audio.DynamicRangeCompression = true;
                audio.DynamicRangeCompressionLevel = 80;
                audio.AudioDelay = true;
                audio.AudioDelayTime = 150;
                Console.WriteLine("Audio: DTS bitstreaming {0}, DRC {1} at {2}%, delay {3} of {4} ms",
                    audio.IsBitstreaming(LAVBitstreamCodec.DTS), audio.DynamicRangeCompression,
                    audio.DynamicRangeCompressionLevel, audio.AudioDelay, audio.AudioDelayTime);
            }
            using (LAVAudioStatus status = new LAVAudioStatus((IBaseFilter)audioFilter)) {
                LAVAudioDecodeDetails decode = status.GetDecodeDetails();
                LAVAudioOutputDetails output = status.GetOutputDetails();
                status.EnableVolumeStats();
                Console.WriteLine("Audio status: decoding {0} ({1}, {2} channels, {3} Hz), output {4} ({5} channels), 24-bit supported {6}, left channel {7} dB",
                    decode.Codec, decode.DecodeFormat, decode.NumberOfChannels, decode.SampleRate,
                    output.OutputFormat, output.NumberOfChannels,
                    status.IsSampleFormatSupported(LAVAudioSampleFormat.SampleFormat24), status.GetChannelVolumeAverage(0));
            }

            //
            // LAV splitter
            using (LAVSplitterSettings splitter = new LAVSplitterSettings((IBaseFilter)new LAVSplitterStandIn("matroska", "mp4"))) {
                splitter.PreferredLanguages = "eng,fre";
                splitter.SubtitleSelectionMode = LAVSubtitleMode.Default;
                splitter.VC1TimestampCorrection = VC1TimestampMode.Auto;
                splitter.SetFormatEnabled("mp4", false);
                Console.WriteLine("Splitter: languages {0}, subtitles {1}, VC-1 timestamps {2}, matroska {3}, mp4 {4}",
                    splitter.PreferredLanguages, splitter.SubtitleSelectionMode, splitter.VC1TimestampCorrection,
                    splitter.IsFormatEnabled("matroska"), splitter.IsFormatEnabled("mp4"));
            }

            //
            // LAV video decoder
            LAVVideoDecoderStandIn videoFilter = new LAVVideoDecoderStandIn();
            videoFilter.SetActiveDecoderName("avcodec");
            using (LAVVideoSettings video = new LAVVideoSettings((IBaseFilter)videoFilter)) {
                video.NumberOfThreads = 4;
                video.SoftwareDeinterlaceMode = LAVSWDeinterlaceMode.YADIF;
                video.HardwareAcceleration = LAVHWAcceleration.D3D11;
                video.OutputLevel = ConvertYUVtoRGB.Full;
                Console.WriteLine("Video: {0} threads, deinterlace {1}, hardware {2} ({3}), RGB range {4}",
                    video.NumberOfThreads, video.SoftwareDeinterlaceMode, video.HardwareAcceleration,
                    video.CanHardwareAccelerate(LAVHWAcceleration.D3D11), video.OutputLevel);
            }
            using (LAVVideoStatus status = new LAVVideoStatus((IBaseFilter)videoFilter)) {
                Console.WriteLine("Video status: active decoder {0}", status.GetActiveDecoderName());
            }

            //
            // Microsoft decoder through ICodecAPI
            CodecAPIFilterStandIn codecFilter = new CodecAPIFilterStandIn();
            // The arguments are value, default and modifiable. The values are boxed as UInt32, so
            // anything reading them gets that type back.
            codecFilter.Add(CodecAPIs.AVDecVideoAcceleration_H264, 0u, 1u, true);
            codecFilter.Add(CodecAPIs.AVDecVideoImageSize, 0x07800438u, 0u, false);
            // Starts as an empty string and is modifiable, so a later set can replace it.
            codecFilter.Add(CodecAPIs.AVDecCommonOutputFormat, "", "", true);
            using (CodecAPI codec = new CodecAPI((IBaseFilter)codecFilter)) {
                codec.Video_Acceleration_Set(CodecAPI.VideoAcceleration.H264, true);
                codec.Audio_CommonOutputFormat_Set(CodecAPI.AudioCommonOutputFormat.SPDIF_Bitstream);
                int width, height;
                // Reads the value registered above; nothing in this block writes it.
                codec.Video_ImageSize_Get(out width, out height);
                Console.WriteLine("Codec API: H264 acceleration {0}, image {1}x{2}, output format {3}",
                    codec.Video_Acceleration_Get(CodecAPI.VideoAcceleration.H264), width, height,
                    codec.Audio_CommonOutputFormat_Get());
            }

            //
            // NVIDIA S/PDIF passthrough: the key is created first, as the driver's installer would.
            Registry.LocalMachine.CreateSubKey(NVidiaAudioDecoderHelper.REGISTRY_KEY).Close();
            // Runs only after the key exists, since it is created on the line above.
            NVidiaAudioDecoderHelper.PassThru = true;
            Console.WriteLine("NVIDIA S/PDIF passthrough: {0}", NVidiaAudioDecoderHelper.PassThru);
        }
    }
}
