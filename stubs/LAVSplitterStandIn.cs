// Stand-in for the LAV splitter, a native Windows DirectShow filter (a COM object) that cannot run
// here. It holds the settings it is given and knows the formats its user names.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Stubs {
    public class LAVSplitterStandIn : IBaseFilter, ILAVFSettings {
        private string _preferredLanguages;
        private string _preferredSubtitleLanguages;
        private LAVSubtitleMode _subtitleMode;
        private bool _subtitleMatchingLanguage;
        private bool _pgsForcedStream;
        private bool _pgsOnlyForced;
        private int _vc1TimestampMode;
        private bool _substreams;
        private bool _videoParsing;
        private bool _fixBrokenHDPVR;
        private bool _streamSwitchRemoveAudio;
        private string _advancedSubtitleConfig;
        private Dictionary<string, bool> _formats = new Dictionary<string, bool>();

        /// <summary>
        /// The filter knows only the formats named here; each starts enabled. The other settings
        /// start at their field defaults, which are the ones SetRuntimeConfig restores.
        /// </summary>
        public LAVSplitterStandIn(params string[] formats) {
            foreach (string format in formats)
                _formats[format] = true;
        }

        /// <summary>
        /// Strings go back as new Unicode blocks from the COM allocator, which the caller frees, or
        /// as a null pointer when none is set.
        /// </summary>
        private static int Copy(string value, out IntPtr pointer) {
            pointer = value == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUni(value);
            return HResult.S_OK;
        }

        /// <summary>
        /// runtimeConfig is ignored and every setting is reset, with no registry read, unlike LAV,
        /// where the flag chooses whether stored settings are loaded.
        /// </summary>
        public int SetRuntimeConfig(bool runtimeConfig) {
            _preferredLanguages = _preferredSubtitleLanguages = _advancedSubtitleConfig = null;
            _subtitleMode = LAVSubtitleMode.NoSubtitles;
            _subtitleMatchingLanguage = _pgsForcedStream = _pgsOnlyForced = false;
            _vc1TimestampMode = 0;
            _substreams = _videoParsing = _fixBrokenHDPVR = _streamSwitchRemoveAudio = false;
            foreach (string format in new List<string>(_formats.Keys))
                _formats[format] = true;
            return HResult.S_OK;
        }

        public int GetPreferredLanguages(out IntPtr languages) { return Copy(_preferredLanguages, out languages); }
        public int SetPreferredLanguages(string languages) { _preferredLanguages = languages; return HResult.S_OK; }

        public int GetPreferredSubtitleLanguages(out IntPtr languages) { return Copy(_preferredSubtitleLanguages, out languages); }
        public int SetPreferredSubtitleLanguages(string languages) { _preferredSubtitleLanguages = languages; return HResult.S_OK; }

        public LAVSubtitleMode GetSubtitleMode() { return _subtitleMode; }
        public int SetSubtitleMode(LAVSubtitleMode mode) { _subtitleMode = mode; return HResult.S_OK; }

        public bool GetSubtitleMatchingLanguage() { return _subtitleMatchingLanguage; }
        public int SetSubtitleMatchingLanguage(bool enabled) { _subtitleMatchingLanguage = enabled; return HResult.S_OK; }

        public bool GetPGSForcedStream() { return _pgsForcedStream; }
        public int SetPGSForcedStream(bool enabled) { _pgsForcedStream = enabled; return HResult.S_OK; }

        public bool GetPGSOnlyForced() { return _pgsOnlyForced; }
        public int SetPGSOnlyForced(bool forced) { _pgsOnlyForced = forced; return HResult.S_OK; }

        public int GetVC1TimestampMode() { return _vc1TimestampMode; }
        public int SetVC1TimestampMode(int mode) { _vc1TimestampMode = mode; return HResult.S_OK; }

        public int SetSubstreamsEnabled(bool enabled) { _substreams = enabled; return HResult.S_OK; }
        public bool GetSubstreamsEnabled() { return _substreams; }

        public int SetVideoParsingEnabled(bool enabled) { _videoParsing = enabled; return HResult.S_OK; }
        public bool GetVideoParsingEnabled() { return _videoParsing; }

        public int SetFixBrokenHDPVR(bool enabled) { _fixBrokenHDPVR = enabled; return HResult.S_OK; }
        public bool GetFixBrokenHDPVR() { return _fixBrokenHDPVR; }

        public int SetFormatEnabled(IntPtr format, bool enabled) {
            string name = Marshal.PtrToStringAnsi(format);
            if (name == null || !_formats.ContainsKey(name))
                return HResult.E_INVALIDARG;
            _formats[name] = enabled;
            return HResult.S_OK;
        }
        public bool IsFormatEnabled(IntPtr format) {
            bool enabled;
            string name = Marshal.PtrToStringAnsi(format);
            return name != null && _formats.TryGetValue(name, out enabled) && enabled;
        }

        public int SetStreamSwitchRemoveAudio(bool enabled) { _streamSwitchRemoveAudio = enabled; return HResult.S_OK; }
        public bool GetStreamSwitchRemoveAudio() { return _streamSwitchRemoveAudio; }

        public int GetAdvancedSubtitleConfig(out IntPtr advancedConfig) { return Copy(_advancedSubtitleConfig, out advancedConfig); }
        public int SetAdvancedSubtitleConfig(string advancedConfig) { _advancedSubtitleConfig = advancedConfig; return HResult.S_OK; }
    }
}
