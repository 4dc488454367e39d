/*
 * Declares the LAV audio decoder's codec, bitstream, sample format and mixing enums, and the two
 * COM interfaces through which the wrappers reach the filter. With ComImport and
 * InterfaceIsIUnknown, each method binds to a native vtable slot by its position after the three
 * IUnknown slots. Reordering, adding or removing a member therefore calls the wrong native method.
 * PreserveSig keeps each HRESULT as a plain int instead of turning failures into exceptions, so
 * callers must check it.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvotor.DirectX.DirectShowLib {
    /// <summary>
    /// Members take implicit values 0, 1, 2 and so on by position, and those numbers are what cross
    /// to the filter, so a member inserted in the middle shifts every later code.
    /// </summary>
    public enum LAVAudioCodec {
        AAC, AC3, EAC3, DTS, MP2, MP3, TRUEHD, FLAC, VORBIS, LPCM, PCM, WAVPACK, TTA, WMA2, WMAPRO,
        Cook, RealAudio, WMALL, ALAC, Opus, AMR, Nellymoser, MSPCM, Truespeech, TAK, ATRAC, ADPCM, IMC
    }

    public enum LAVBitstreamCodec {
        AC3, EAC3, TRUEHD, DTS, DTSHD
    }

    public enum LAVAudioSampleFormat {
        SampleFormat16, SampleFormat24, SampleFormat32, SampleFormatU8, SampleFormatFP32, SampleFormatBitstream
    }

    public enum LAVAudioMixingMode {
        None, DolbyMatrixEncoding, DolbyProLogicII
    }

    /// <summary>
    /// The audio decoder's settings. The methods follow the native vtable order.
    /// </summary>
    [ComImport]
    [Guid("4158A22B-6553-45D0-8069-24716F8FF171")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILAVAudioSettings {
        [PreserveSig] int SetRuntimeConfig(bool runtimeConfig);
        [PreserveSig] int GetDRC(out bool enabled, out int level);
        [PreserveSig] int SetDRC(bool enabled, int level);
        /// <summary>
        /// A bool return under PreserveSig is marshaled as a 4-byte Win32 BOOL and carries the
        /// answer itself, so no error code can come back.
        /// </summary>
        [PreserveSig] bool GetFormatConfiguration(LAVAudioCodec codec);
        [PreserveSig] int SetFormatConfiguration(LAVAudioCodec codec, bool enabled);
        [PreserveSig] bool GetBitstreamConfig(LAVBitstreamCodec codec);
        [PreserveSig] int SetBitstreamConfig(LAVBitstreamCodec codec, bool enabled);
        [PreserveSig] bool GetDTSHDFraming();
        [PreserveSig] int SetDTSHDFraming(bool enabled);
        [PreserveSig] bool GetAutoAVSync();
        [PreserveSig] int SetAutoAVSync(bool enabled);
        [PreserveSig] bool GetOutputStandardLayout();
        [PreserveSig] int SetOutputStandardLayout(bool enabled);
        [PreserveSig] bool GetExpandMono();
        [PreserveSig] int SetExpandMono(bool enabled);
        [PreserveSig] bool GetExpand61();
        [PreserveSig] int SetExpand61(bool enabled);
        [PreserveSig] bool GetAllowRawSPDIFInput();
        [PreserveSig] int SetAllowRawSPDIFInput(bool enabled);
        [PreserveSig] bool GetSampleFormat(LAVAudioSampleFormat format);
        [PreserveSig] int SetSampleFormat(LAVAudioSampleFormat format, bool enabled);
        /// <summary>
        /// The flag and the delay travel together, as SetAudioDelay takes both, so changing one
        /// means passing the other's current value as well.
        /// </summary>
        [PreserveSig] int GetAudioDelay(out bool enabled, out int delay);
        [PreserveSig] int SetAudioDelay(bool enabled, int delay);
    }

    /// <summary>
    /// The audio decoder's status. The strings it gives out stay owned by the filter.
    /// </summary>
    [ComImport]
    [Guid("A668B8F2-BA87-4F63-9D41-768F7DE9C50E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILAVAudioStatus {
        [PreserveSig] bool IsSampleFormatSupported(LAVAudioSampleFormat format);
        /// <summary>
        /// Each IntPtr out is an ANSI string, read with Marshal.PtrToStringAnsi and not freed by
        /// the caller.
        /// </summary>
        [PreserveSig] int GetDecodeDetails(out IntPtr codec, out IntPtr decodeFormat, out int channels, out int sampleRate, out int channelMask);
        [PreserveSig] int GetOutputDetails(out IntPtr outputFormat, out int channels, out int sampleRate, out int channelMask);
        [PreserveSig] int EnableVolumeStats();
        [PreserveSig] int DisableVolumeStats();
        /// <summary>
        /// The average arrives through the out parameter; the int return is only the HRESULT.
        /// </summary>
        [PreserveSig] int GetChannelVolumeAverage(int channel, out float volume);
    }
}
