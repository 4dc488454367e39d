/*
 * Wraps a splitter filter's settings interface so its options can be read and written as
 * properties. The interface comes either directly or from a DirectShow IBaseFilter that exposes
 * it. Every member forwards straight to the filter with no caching, and after Dispose clears the
 * reference, reads return fixed fallbacks and writes are dropped. String results arrive as
 * COM-allocated UTF-16 pointers that are copied and then freed. Format names go out as ANSI
 * strings in COM task memory and are freed after each call.
 */
using System;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Filters.LAV {
    public class LAVSplitterSettings : IDisposable {
        //
        // Members
        private ILAVFSettings   _interface;

        //
        // Constructor
        public LAVSplitterSettings(ILAVFSettings filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface;
        }

        public LAVSplitterSettings(IBaseFilter filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            // The as cast queries the COM object for the splitter settings interface, and a null
            // result is turned into an ArgumentException at once.
            _interface = filterInterface as ILAVFSettings;
            if (_interface == null)
                throw new ArgumentException("Could not find interface on filter");
        }

        //
        // Methods
        public void Dispose() {
            // Only the managed reference is dropped; afterwards each member takes its null branch.
            if (_interface != null)
                _interface = null;
        }

        public void SetRuntimeConfig(bool value) {
            if (_interface != null) {
                _interface.SetRuntimeConfig(value);
            }
        }

        public string PreferredLanguages {
            get {
                if (_interface == null)
                    return null;
                // Starting at IntPtr.Zero means that if the call throws before filling the
                // pointer, the finally block frees nothing, because FreeCoTaskMem ignores a zero
                // pointer.
                IntPtr  pointer = IntPtr.Zero;
                try {
                    _interface.GetPreferredLanguages(out pointer);
                    // The string is copied into managed memory before the finally block frees the
                    // native buffer, so the returned value outlives the free.
                    return Marshal.PtrToStringUni(pointer);
                }
                finally {
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetPreferredLanguages(value);
            }
        }

        public string PreferredSubtitleLanguages {
            get {
                // Without an interface this returns an empty string, whereas PreferredLanguages
                // and AdvancedSubtitleConfiguration return null.
                if (_interface == null)
                    return "";
                IntPtr  pointer = IntPtr.Zero;
                try {
                    _interface.GetPreferredSubtitleLanguages(out pointer);
                    return Marshal.PtrToStringUni(pointer);
                }
                finally {
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetPreferredSubtitleLanguages(value);
            }
        }

        public LAVSubtitleMode SubtitleSelectionMode {
            get {
                if (_interface == null)
                    return LAVSubtitleMode.Default;
                return _interface.GetSubtitleMode();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetSubtitleMode(value);
            }
        }

        public bool SubtitlePgsForcedStream {
            get {
                if (_interface == null)
                    return false;
                return _interface.GetPGSForcedStream();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetPGSForcedStream(value);
            }
        }
        public bool SubtitlePgsOnlyForced {
            get {
                if (_interface == null)
                    return false;
                return _interface.GetPGSOnlyForced();
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetPGSOnlyForced(value);
            }
        }

        public bool DemuxSubstreamsSeperately {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetSubstreamsEnabled();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetSubstreamsEnabled(value);
            }
        }

        public VC1TimestampMode VC1TimestampCorrection {
            get {
                if (_interface == null) {
                    return VC1TimestampMode.None;
                }
                else {
                    // Only 1 and 2 map to named modes. Any other number the filter reports,
                    // including 0 or an out-of-range value, reads as None.
                    switch (_interface.GetVC1TimestampMode()) {
                        case 1:
                            return VC1TimestampMode.Always;
                        case 2:
                            return VC1TimestampMode.Auto;
                        default:
                            return VC1TimestampMode.None;
                    }
                }
            }
            set {
                if (_interface == null)
                    return;
                // The enum's numeric value is sent unchanged, so a value reads back as itself only
                // if it is one of the two numbers the getter maps.
                _interface.SetVC1TimestampMode((int)value);
            }
        }

        public bool VideoStreamParsing {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetVideoParsingEnabled();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetVideoParsingEnabled(value);
            }
        }

        //
        // Miscellaneous
        public bool RemoveAudioOnStreamSwitch {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetStreamSwitchRemoveAudio();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetStreamSwitchRemoveAudio(value);
            }
        }

        public bool IsFormatEnabled(string format) {
            if (_interface == null)
                return false;
            // StringToCoTaskMemAnsi copies the name into COM task memory as ANSI, and the finally
            // frees it whether the call returns or throws.
            IntPtr  pointer = Marshal.StringToCoTaskMemAnsi(format);
            try {
                return _interface.IsFormatEnabled(pointer);
            }
            finally {
                Marshal.FreeCoTaskMem(pointer);
            }
        }
        public void SetFormatEnabled(string format, bool enabled) {
            if (_interface == null)
                return;
            IntPtr  pointer = Marshal.StringToCoTaskMemAnsi(format);
            try {
                _interface.SetFormatEnabled(pointer, enabled);
            }
            finally {
                Marshal.FreeCoTaskMem(pointer);
            }
        }

        public string AdvancedSubtitleConfiguration {
            get {
                if (_interface == null)
                    return null;
                IntPtr  pointer = IntPtr.Zero;
                try {
                    // Same copy-then-free pattern as PreferredLanguages, returning null when no
                    // interface is held.
                    _interface.GetAdvancedSubtitleConfig(out pointer);
                    return Marshal.PtrToStringUni(pointer);
                }
                finally {
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetAdvancedSubtitleConfig(value);
            }
        }
    }
}
