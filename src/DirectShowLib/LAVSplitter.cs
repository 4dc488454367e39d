/*
 * Declares the splitter's subtitle and VC-1 timestamp enums and ILAVFSettings, the COM interface
 * the splitter wrapper calls. Methods bind to vtable slots by declaration order, and PreserveSig
 * hands each HRESULT back as an int. Strings go in either as marshaled wide strings or as raw ANSI
 * pointers, and come out as raw pointers the caller must turn into managed strings itself.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvotor.DirectX.DirectShowLib {
    public enum LAVSubtitleMode {
        NoSubtitles, ForcedOnly, Default, Advanced
    }

    /// <summary>
    /// The splitter's native VC-1 codes; the wrapper casts the enum to int.
    /// </summary>
    public enum VC1TimestampMode {
        None = 0,
        Always = 1,
        Auto = 2
    }

    /// <summary>
    /// The splitter's settings. The methods follow the native vtable order, so the slots no
    /// wrapper calls (subtitle matching language, HD-PVR fix) are declared too.
    /// </summary>
    [ComImport]
    [Guid("774A919D-EA95-4A87-8A1E-F48ABE8499C7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILAVFSettings {
        [PreserveSig] int SetRuntimeConfig(bool runtimeConfig);
        [PreserveSig] int GetPreferredLanguages(out IntPtr languages);
        [PreserveSig] int SetPreferredLanguages([MarshalAs(UnmanagedType.LPWStr)] string languages);
        [PreserveSig] int GetPreferredSubtitleLanguages(out IntPtr languages);
        [PreserveSig] int SetPreferredSubtitleLanguages([MarshalAs(UnmanagedType.LPWStr)] string languages);
        [PreserveSig] LAVSubtitleMode GetSubtitleMode();
        [PreserveSig] int SetSubtitleMode(LAVSubtitleMode mode);
        [PreserveSig] bool GetSubtitleMatchingLanguage();
        [PreserveSig] int SetSubtitleMatchingLanguage(bool enabled);
        [PreserveSig] bool GetPGSForcedStream();
        [PreserveSig] int SetPGSForcedStream(bool enabled);
        [PreserveSig] bool GetPGSOnlyForced();
        [PreserveSig] int SetPGSOnlyForced(bool forced);
        /// <summary>
        /// Uses int rather than VC1TimestampMode, so any cast between the two relies on that enum's
        /// explicit values.
        /// </summary>
        [PreserveSig] int GetVC1TimestampMode();
        [PreserveSig] int SetVC1TimestampMode(int mode);
        /// <summary>
        /// From here on the Set method comes before its Get, unlike the pairs above. Since the
        /// vtable fixes this order, the pairs must not be rearranged into one pattern.
        /// </summary>
        [PreserveSig] int SetSubstreamsEnabled(bool enabled);
        [PreserveSig] bool GetSubstreamsEnabled();
        [PreserveSig] int SetVideoParsingEnabled(bool enabled);
        [PreserveSig] bool GetVideoParsingEnabled();
        [PreserveSig] int SetFixBrokenHDPVR(bool enabled);
        [PreserveSig] bool GetFixBrokenHDPVR();
        [PreserveSig] int SetFormatEnabled(IntPtr format, bool enabled);
        [PreserveSig] bool IsFormatEnabled(IntPtr format);
        [PreserveSig] int SetStreamSwitchRemoveAudio(bool enabled);
        [PreserveSig] bool GetStreamSwitchRemoveAudio();
        [PreserveSig] int GetAdvancedSubtitleConfig(out IntPtr advancedConfig);
        [PreserveSig] int SetAdvancedSubtitleConfig([MarshalAs(UnmanagedType.LPWStr)] string advancedConfig);
    }
}
