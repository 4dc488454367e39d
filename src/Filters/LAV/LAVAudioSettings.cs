/*
 * Wraps an audio decoder filter's COM settings and status interfaces in managed classes, plus
 * three plain holders for the details the status interface reports. LAVAudioSettings and
 * LAVAudioStatus each keep one interface reference, taken either directly or by casting a
 * DirectShow IBaseFilter, and every member forwards to it. Once Dispose clears that reference,
 * each member returns a fixed fallback instead of calling out. Compression and delay are native
 * pairs, so each of their setters reads the whole pair before writing one half back.
 * LAVAudioStatus turns the native out-parameters and ANSI string pointers into
 * LAVAudioDecodeDetails and LAVAudioOutputDetails objects.
 */
using System;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Filters.LAV {
    /// <summary>
    /// Holds one ILAVAudioSettings reference for its whole life. Both constructors reject null, so
    /// the reference is non-null until Dispose. Each member's null check therefore only matters
    /// after Dispose, when getters return false or 0 and setters do nothing.
    /// </summary>
    public class LAVAudioSettings : IDisposable {
        //
        // Members
        private ILAVAudioSettings    _interface;

        /// <summary>
        /// Level and flag are cached together because the native getter and setter take both at
        /// once. Setting one reads the pair first, so the filter's own value of the other is sent.
        /// </summary>
        private bool    _dynamicRangeCompressionEnabled;
        private int     _dynamicRangeCompressionLevel;

        /// <summary>
        /// Scratch copies of the delay pair. The AudioDelay and AudioDelayTime getters and setters
        /// each overwrite both fields from GetAudioDelay before using them, so a value left here by
        /// an earlier call is never returned.
        /// </summary>
        private bool    _audioDelayEnabled;
        private int     _audioDelayTime;

        //
        // Constructor
        public LAVAudioSettings(ILAVAudioSettings filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface;
        }

        /// <summary>
        /// For a COM object the as cast asks the filter for the settings interface, and a filter
        /// that lacks it gives null. That null becomes an ArgumentException here rather than a
        /// wrapper whose members would all return fallbacks.
        /// </summary>
        public LAVAudioSettings(IBaseFilter filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface as ILAVAudioSettings;
            if (_interface == null)
                throw new ArgumentException("Could not find interface on filter");
        }

        //
        // Methods
        public void Dispose() {
            // Dispose only drops the managed reference and makes no COM release call. After it,
            // every member takes its null branch.
            if (_interface != null)
                _interface = null;
        }

        public void SetRuntimeConfig(bool value) {
            if (_interface != null) {
                _interface.SetRuntimeConfig(value);
            }
        }

        public bool DynamicRangeCompression {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    // Reading the flag refreshes both cached fields, so the level field also
                    // matches the filter after this call.
                    _interface.GetDRC(out _dynamicRangeCompressionEnabled, out _dynamicRangeCompressionLevel);
                    return _dynamicRangeCompressionEnabled;
                }
            }
            set {
                if (_interface == null)
                    return;
                // Reads the pair first, so the level sent alongside this is the filter's own.
                _interface.GetDRC(out _dynamicRangeCompressionEnabled, out _dynamicRangeCompressionLevel);
                _dynamicRangeCompressionEnabled = value;
                _interface.SetDRC(_dynamicRangeCompressionEnabled, _dynamicRangeCompressionLevel);
            }
        }
        public int DynamicRangeCompressionLevel {
            get {
                if (_interface == null) {
                    return 0;
                }
                else {
                    _interface.GetDRC(out _dynamicRangeCompressionEnabled, out _dynamicRangeCompressionLevel);
                    return _dynamicRangeCompressionLevel;
                }
            }
            set {
                if (_interface == null)
                    return;
                // Worked case: if the filter holds enabled false and level 5, setting this to 8
                // reads that pair, swaps in 8 and sends (false, 8), so compression stays off.
                _interface.GetDRC(out _dynamicRangeCompressionEnabled, out _dynamicRangeCompressionLevel);
                _dynamicRangeCompressionLevel = value;
                _interface.SetDRC(_dynamicRangeCompressionEnabled, _dynamicRangeCompressionLevel);
            }
        }

        /// <summary>
        /// Codec and bitstream switches are keyed per entry and go straight to the filter with no
        /// local copy. With no interface, a query answers false and a change is dropped.
        /// </summary>
        public bool IsCodecEnabled(LAVAudioCodec format) {
            if (_interface == null)
                return false;
            return _interface.GetFormatConfiguration(format);
        }
        public void SetCodecEnabled(LAVAudioCodec format, bool enabled) {
            if (_interface == null)
                return;
            _interface.SetFormatConfiguration(format, enabled);
        }

        public bool IsBitstreaming(LAVBitstreamCodec codec) {
            if (_interface == null)
                return false;
            return _interface.GetBitstreamConfig(codec);
        }
        public void SetBitstreaming(LAVBitstreamCodec codec, bool enabled) {
            if (_interface == null)
                return;
            _interface.SetBitstreamConfig(codec, enabled);
        }

        /// <summary>
        /// Maps onto the filter's DTS-HD framing flag in both directions with no conversion.
        /// </summary>
        public bool DTSFramingForAllDTS {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetDTSHDFraming();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetDTSHDFraming(value);
            }
        }

        /// <summary>
        /// This and the following boolean options each map one to one onto a filter getter and
        /// setter. None is cached, so every read is a fresh call to the filter.
        /// </summary>
        public bool AutoAVSync {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetAutoAVSync();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetAutoAVSync(value);
            }
        }

        public bool OutputStandardLayout {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetOutputStandardLayout();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetOutputStandardLayout(value);
            }
        }

        public bool ExpandMono {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetExpandMono();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetExpandMono(value);
            }
        }

        public bool Expand61to71 {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetExpand61();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetExpand61(value);
            }
        }

        public bool AllowRawSPDIFInput {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    return _interface.GetAllowRawSPDIFInput();
                }
            }
            set {
                if (_interface == null)
                    return;
                _interface.SetAllowRawSPDIFInput(value);
            }
        }

        /// <summary>
        /// Sends one sample format and its flag per call; to change several formats, call it once
        /// for each.
        /// </summary>
        public void SetOutputFormat(LAVAudioSampleFormat format, bool enabled) {
            if (_interface == null)
                return;

            _interface.SetSampleFormat(format, enabled);
        }
        public bool GetOutputFormat(LAVAudioSampleFormat format) {
            if (_interface == null)
                return false;

            return _interface.GetSampleFormat(format);
        }

        //
        // Audio Delays
        public bool AudioDelay {
            get {
                if (_interface == null) {
                    return false;
                }
                else {
                    // As with the compression pair, the read refreshes both delay fields, and only
                    // the flag is returned.
                    _interface.GetAudioDelay(out _audioDelayEnabled, out _audioDelayTime);
                    return _audioDelayEnabled;
                }
            }
            set {
                if (_interface == null)
                    return;
                // Reads the pair first, so the delay time sent with this is the filter's own.
                _interface.GetAudioDelay(out _audioDelayEnabled, out _audioDelayTime);
                _audioDelayEnabled = value;
                _interface.SetAudioDelay(_audioDelayEnabled, _audioDelayTime);
            }
        }

        public int AudioDelayTime {
            get {
                if (_interface == null) {
                    return 0;
                }
                else {
                    _interface.GetAudioDelay(out _audioDelayEnabled, out _audioDelayTime);
                    return _audioDelayTime;
                }
            }
            set {
                if (_interface == null)
                    return;
                // Pairs the new time with the filter's enabled flag, so setting the time alone does
                // not switch the delay on.
                _interface.GetAudioDelay(out _audioDelayEnabled, out _audioDelayTime);
                // For example, with the filter at (false, 0), setting 120 sends (false, 120). A
                // later AudioDelay = true then reads (false, 120) and sends (true, 120).
                _audioDelayTime = value;
                _interface.SetAudioDelay(_audioDelayEnabled, _audioDelayTime);
            }
        }
    }

    //
    // Class Decode Details
    public class LAVAudioDecodeDetails {
        //
        // Members
        public string   _codec = "";
        public string   _decodeFormat = "";
        public int      _numberOfChannels = 0;
        public int      _sampleRate = 0;
        public int      _channelMask = 0;

        //
        // Properties
        public string Codec {
            get {
                return _codec;
            }
            private set {
                _codec = value;
            }
        }
        public string DecodeFormat {
            get {
                return _decodeFormat;
            }
            private set {
                _decodeFormat = value;
            }
        }
        public int NumberOfChannels {
            get {
                return _numberOfChannels;
            }
            private set {
                _numberOfChannels = value;
            }
        }
        public int SampleRate {
            get {
                return _sampleRate;
            }
            private set {
                _sampleRate = value;
            }
        }
        public int ChannelMask {
            get {
                return _channelMask;
            }
            private set {
                _channelMask = value;
            }
        }

        //
        // Constructor
        public LAVAudioDecodeDetails(string codec, string decodeFormat, int numberOfChannels, int sampleRate, int channelMask) {
            // The constructor fills every field through the private setters. A null string passed
            // in replaces the empty-string default, so Codec or DecodeFormat can read back as
            // null.
            Codec = codec;
            DecodeFormat = decodeFormat;
            NumberOfChannels = numberOfChannels;
            SampleRate = sampleRate;
            ChannelMask = channelMask;
        }
    }
    //
    // Class Output Details
    public class LAVAudioOutputDetails {
        //
        // Members
        public string   _outputFormat = "";
        public int      _numberOfChannels = 0;
        public int      _sampleRate = 0;
        public int      _channelMask = 0;

        //
        // Properties
        public string OutputFormat {
            get {
                return _outputFormat;
            }
            private set {
                _outputFormat = value;
            }
        }
        public int NumberOfChannels {
            get {
                return _numberOfChannels;
            }
            private set {
                _numberOfChannels = value;
            }
        }
        public int SampleRate {
            get {
                return _sampleRate;
            }
            private set {
                _sampleRate = value;
            }
        }
        public int ChannelMask {
            get {
                return _channelMask;
            }
            private set {
                _channelMask = value;
            }
        }

        //
        // Constructor
        public LAVAudioOutputDetails(string outputFormat, int numberOfChannels, int sampleRate, int channelMask) {
            // Output details carry no codec name. They hold only the format string, channel count,
            // sample rate and channel mask reported by GetOutputDetails.
            OutputFormat = outputFormat;
            NumberOfChannels = numberOfChannels;
            SampleRate = sampleRate;
            ChannelMask = channelMask;
        }
    }
    //
    // Class Mixer Details
    public class LAVAudioMixerDetails {
        //
        // Members
        private bool                _enabled = false;
        private int                 _layout = 0;
        private int                 _flags = 0;
        private LAVAudioMixingMode  _mode;
        private int                 _levelCenter = 0;
        private int                 _levelSurround = 0;
        private int                 _levelLFE = 0;

        //
        // Methods
        public bool Enabled {
            get {
                return _enabled;
            }
            private set {
                _enabled = value;
            }
        }
        public int Layout {
            get {
                return _layout;
            }
            private set {
                _layout = value;
            }
        }
        public int Flags {
            get {
                return _flags;
            }
            private set {
                _flags = value;
            }
        }
        public LAVAudioMixingMode Mode {
            get {
                return _mode;
            }
            private set {
                _mode = value;
            }
        }
        public int LevelCenter {
            get {
                return _levelCenter;
            }
            private set {
                _levelCenter = value;
            }
        }
        public int LevelSurround {
            get {
                return _levelSurround;
            }
            private set {
                _levelSurround = value;
            }
        }
        public int LevelLFE {
            get {
                return _levelLFE;
            }
            private set {
                _levelLFE = value;
            }
        }

        //
        // Constructor
        public LAVAudioMixerDetails(bool enabled, int layout, int flags, LAVAudioMixingMode mode, int levelCenter, int levelSurround, int levelLFE) {
            // All seven values are set here. Unlike the other two detail classes, this class keeps
            // its fields private with private setters, so nothing outside can change them after
            // construction.
            Enabled = enabled;
            Layout = layout;
            Flags = flags;
            Mode = mode;
            LevelCenter = levelCenter;
            LevelSurround = levelSurround;
            LevelLFE = levelLFE;
        }
    }

    //
    // Audio Status
    public class LAVAudioStatus : IDisposable {
        //
        // Members
        private ILAVAudioStatus   _interface;

        //
        // Constructor
        public LAVAudioStatus(ILAVAudioStatus filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            _interface = filterInterface;
        }

        public LAVAudioStatus(IBaseFilter filterInterface) {
            if (filterInterface == null)
                throw new ArgumentNullException("filterInterface");
            // Same cast and check as in LAVAudioSettings, here for the status interface.
            _interface = filterInterface as ILAVAudioStatus;
            if (_interface == null)
                throw new ArgumentException("Could not find interface on filter");
        }

        //
        // Methods
        public void Dispose() {
            if (_interface != null)
                _interface = null;
        }

        public bool IsSampleFormatSupported(LAVAudioSampleFormat format) {
            if (_interface == null)
                return false;
            return _interface.IsSampleFormatSupported(format);
        }

        /// <summary>
        /// Returns null, not an empty details object, once the interface is gone, so callers must
        /// check before reading properties.
        /// </summary>
        public LAVAudioDecodeDetails GetDecodeDetails() {
            if (_interface == null)
                return null;

            IntPtr  codecName;
            IntPtr  decodeFormat;
            int     numberOfChannels;
            int     sampleRate;
            int     channelMask;

            // The native call hands back raw pointers to two ANSI strings plus three integers, and
            // the strings are copied into managed strings right after.
            _interface.GetDecodeDetails(out codecName, out decodeFormat, out numberOfChannels, out sampleRate, out channelMask);

            // PtrToStringAnsi turns a zero pointer into null, and that null is stored as Codec or
            // DecodeFormat as is.
            string  codecString = Marshal.PtrToStringAnsi(codecName);
            string  decodeFormatString = Marshal.PtrToStringAnsi(decodeFormat);

            return new LAVAudioDecodeDetails(codecString, decodeFormatString, numberOfChannels, sampleRate, channelMask);
        }
        public LAVAudioOutputDetails GetOutputDetails() {
            if (_interface == null)
                return null;

            IntPtr  outputFormat;
            int     numberOfChannels;
            int     sampleRate;
            int     channelMask;

            _interface.GetOutputDetails(out outputFormat, out numberOfChannels, out sampleRate, out channelMask);

            // The output format pointer is converted the same way, so a zero pointer gives a null
            // OutputFormat.
            return new LAVAudioOutputDetails(Marshal.PtrToStringAnsi(outputFormat), numberOfChannels, sampleRate, channelMask);
        }

        public void EnableVolumeStats() {
            if (_interface == null)
                return;
            _interface.EnableVolumeStats();
        }
        public void DisableVolumeStats() {
            if (_interface == null)
                return;
            _interface.DisableVolumeStats();
        }

        /// <summary>
        /// Returns 0.0 when no interface is held, a value that does not by itself show whether the
        /// filter was asked.
        /// </summary>
        public float GetChannelVolumeAverage(int channel) {
            if (_interface == null)
                return 0.0f;

            float   value = 0.0f;
            _interface.GetChannelVolumeAverage(channel, out value);
            return value;
        }
    }
}
