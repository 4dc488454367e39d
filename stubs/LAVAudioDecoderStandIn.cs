// Stand-in for the LAV audio decoder, a native Windows DirectShow filter (a COM object) that
// cannot run here. It holds the settings it is given and reports the stream its user tells it of.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Alvotor.DirectX.DirectShowLib;

namespace Alvotor.DirectX.Stubs {
    public class LAVAudioDecoderStandIn : IBaseFilter, ILAVAudioSettings, ILAVAudioStatus {
        //
        // Settings
        private bool _drcEnabled;
        private int _drcLevel;
        private HashSet<LAVAudioCodec> _codecs;
        private HashSet<LAVBitstreamCodec> _bitstreaming;
        private bool _dtsHDFraming;
        private bool _autoAVSync;
        private bool _outputStandardLayout;
        private bool _expandMono;
        private bool _expand61;
        private bool _allowRawSPDIFInput;
        private HashSet<LAVAudioSampleFormat> _sampleFormats;
        private bool _delayEnabled;
        private int _delay;

        //
        // Status, as told by the user. The strings are ANSI blocks this object owns.
        private IntPtr _codec;
        private IntPtr _decodeFormat;
        private int _decodeChannels;
        private int _decodeSampleRate;
        private int _decodeChannelMask;
        private IntPtr _outputFormat;
        private int _outputChannels;
        private int _outputSampleRate;
        private int _outputChannelMask;
        private bool _volumeStats;

        /// <summary>
        /// The sample formats the playback chain supports.
        /// </summary>
        public HashSet<LAVAudioSampleFormat> SupportedSampleFormats = new HashSet<LAVAudioSampleFormat>();

        /// <summary>
        /// The volume level of each channel the stream has, in dB.
        /// </summary>
        public float[] ChannelVolumes = new float[0];

        public LAVAudioDecoderStandIn() {
            SetRuntimeConfig(false);
        }

        public void SetDecodeDetails(string codec, string decodeFormat, int channels, int sampleRate, int channelMask) {
            _codec = Replace(_codec, codec);
            _decodeFormat = Replace(_decodeFormat, decodeFormat);
            _decodeChannels = channels;
            _decodeSampleRate = sampleRate;
            _decodeChannelMask = channelMask;
        }

        public void SetOutputDetails(string outputFormat, int channels, int sampleRate, int channelMask) {
            _outputFormat = Replace(_outputFormat, outputFormat);
            _outputChannels = channels;
            _outputSampleRate = sampleRate;
            _outputChannelMask = channelMask;
        }

        private static IntPtr Replace(IntPtr block, string value) {
            Marshal.FreeHGlobal(block);
            return Marshal.StringToHGlobalAnsi(value);
        }

        //
        // ILAVAudioSettings
        public int SetRuntimeConfig(bool runtimeConfig) {
            // runtimeConfig is ignored, and every setting is reset to the fixed values below with
            // no registry read; in LAV the flag chooses whether settings stored in the registry
            // are loaded.
            _drcEnabled = false;
            _drcLevel = 0;
            _codecs = new HashSet<LAVAudioCodec>((LAVAudioCodec[])Enum.GetValues(typeof(LAVAudioCodec)));
            _bitstreaming = new HashSet<LAVBitstreamCodec>();
            _dtsHDFraming = _autoAVSync = _outputStandardLayout = false;
            _expandMono = _expand61 = _allowRawSPDIFInput = false;
            _sampleFormats = new HashSet<LAVAudioSampleFormat>((LAVAudioSampleFormat[])Enum.GetValues(typeof(LAVAudioSampleFormat)));
            _delayEnabled = false;
            _delay = 0;
            return HResult.S_OK;
        }

        public int GetDRC(out bool enabled, out int level) {
            enabled = _drcEnabled;
            level = _drcLevel;
            return HResult.S_OK;
        }
        public int SetDRC(bool enabled, int level) {
            _drcEnabled = enabled;
            _drcLevel = level;
            return HResult.S_OK;
        }

        public bool GetFormatConfiguration(LAVAudioCodec codec) { return _codecs.Contains(codec); }
        public int SetFormatConfiguration(LAVAudioCodec codec, bool enabled) {
            _codecs.Switch(codec, enabled);
            return HResult.S_OK;
        }

        public bool GetBitstreamConfig(LAVBitstreamCodec codec) { return _bitstreaming.Contains(codec); }
        public int SetBitstreamConfig(LAVBitstreamCodec codec, bool enabled) {
            _bitstreaming.Switch(codec, enabled);
            return HResult.S_OK;
        }

        public bool GetDTSHDFraming() { return _dtsHDFraming; }
        public int SetDTSHDFraming(bool enabled) { _dtsHDFraming = enabled; return HResult.S_OK; }

        public bool GetAutoAVSync() { return _autoAVSync; }
        public int SetAutoAVSync(bool enabled) { _autoAVSync = enabled; return HResult.S_OK; }

        public bool GetOutputStandardLayout() { return _outputStandardLayout; }
        public int SetOutputStandardLayout(bool enabled) { _outputStandardLayout = enabled; return HResult.S_OK; }

        public bool GetExpandMono() { return _expandMono; }
        public int SetExpandMono(bool enabled) { _expandMono = enabled; return HResult.S_OK; }

        public bool GetExpand61() { return _expand61; }
        public int SetExpand61(bool enabled) { _expand61 = enabled; return HResult.S_OK; }

        public bool GetAllowRawSPDIFInput() { return _allowRawSPDIFInput; }
        public int SetAllowRawSPDIFInput(bool enabled) { _allowRawSPDIFInput = enabled; return HResult.S_OK; }

        public bool GetSampleFormat(LAVAudioSampleFormat format) { return _sampleFormats.Contains(format); }
        public int SetSampleFormat(LAVAudioSampleFormat format, bool enabled) {
            _sampleFormats.Switch(format, enabled);
            return HResult.S_OK;
        }

        public int GetAudioDelay(out bool enabled, out int delay) {
            enabled = _delayEnabled;
            delay = _delay;
            return HResult.S_OK;
        }
        public int SetAudioDelay(bool enabled, int delay) {
            _delayEnabled = enabled;
            _delay = delay;
            return HResult.S_OK;
        }

        //
        // ILAVAudioStatus
        public bool IsSampleFormatSupported(LAVAudioSampleFormat format) { return SupportedSampleFormats.Contains(format); }

        public int GetDecodeDetails(out IntPtr codec, out IntPtr decodeFormat, out int channels, out int sampleRate, out int channelMask) {
            codec = _codec;
            decodeFormat = _decodeFormat;
            channels = _decodeChannels;
            sampleRate = _decodeSampleRate;
            channelMask = _decodeChannelMask;
            return HResult.S_OK;
        }

        public int GetOutputDetails(out IntPtr outputFormat, out int channels, out int sampleRate, out int channelMask) {
            outputFormat = _outputFormat;
            channels = _outputChannels;
            sampleRate = _outputSampleRate;
            channelMask = _outputChannelMask;
            return HResult.S_OK;
        }

        public int EnableVolumeStats() { _volumeStats = true; return HResult.S_OK; }
        public int DisableVolumeStats() { _volumeStats = false; return HResult.S_OK; }

        public int GetChannelVolumeAverage(int channel, out float volume) {
            volume = 0.0f;
            if (!_volumeStats)
                return HResult.E_FAIL;
            if (channel < 0 || channel >= ChannelVolumes.Length)
                return HResult.E_INVALIDARG;
            volume = ChannelVolumes[channel];
            return HResult.S_OK;
        }
    }
}
