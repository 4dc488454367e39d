using System;

namespace Alvotor.DirectX.DirectShowLib {
    /// <summary>
    /// ICodecAPI property identifiers (codecapi.h). The six output format values are the SDK's
    /// GUID_AVDecAudioOutputFormat_ GUIDs.
    /// </summary>
    public static class CodecAPIs {
        public readonly static Guid AVAudioChannelCount = new Guid("1d3583c4-1583-474e-b71a-5ee463c198e4");
        public readonly static Guid AVAudioSampleRate = new Guid("971d2723-1acb-42e7-855c-520a4b70a5f2");
        public readonly static Guid AVDDSurroundMode = new Guid("99f2f386-98d1-4452-a163-abc78a6eb770");
        /// <summary>
        /// Its value is one of the six GUIDs that follow, not a number.
        /// </summary>
        public readonly static Guid AVDecCommonOutputFormat = new Guid("3c790028-c0ce-4256-b1a2-1b0fc8b1dcdc");
        /// <summary>
        /// The six share every group but the first, which counts up from 696e1d30 to 696e1d35. A
        /// slip in one digit therefore names a different format, not an invalid one.
        /// </summary>
        public readonly static Guid AVDecCommonOutputFormat_PCM_Stereo_MatrixEncoded = new Guid("696e1d30-548f-4036-825f-7026c60011bd");
        public readonly static Guid AVDecCommonOutputFormat_PCM = new Guid("696e1d31-548f-4036-825f-7026c60011bd");
        public readonly static Guid AVDecCommonOutputFormat_SPDIF_PCM = new Guid("696e1d32-548f-4036-825f-7026c60011bd");
        public readonly static Guid AVDecCommonOutputFormat_SPDIF_Bitstream = new Guid("696e1d33-548f-4036-825f-7026c60011bd");
        public readonly static Guid AVDecCommonOutputFormat_PCM_Headphones = new Guid("696e1d34-548f-4036-825f-7026c60011bd");
        public readonly static Guid AVDecCommonOutputFormat_PCM_Stereo_Auto = new Guid("696e1d35-548f-4036-825f-7026c60011bd");
        /// <summary>
        /// The three acceleration GUIDs are likewise consecutive in their first group, from
        /// f7db8a2e to f7db8a30.
        /// </summary>
        public readonly static Guid AVDecVideoAcceleration_MPEG2 = new Guid("f7db8a2e-4f48-4ee8-ae31-8b6ebe558ae2");
        public readonly static Guid AVDecVideoAcceleration_H264 = new Guid("f7db8a2f-4f48-4ee8-ae31-8b6ebe558ae2");
        public readonly static Guid AVDecVideoAcceleration_VC1 = new Guid("f7db8a30-4f48-4ee8-ae31-8b6ebe558ae2");
        public readonly static Guid AVDecVideoCodecType = new Guid("434528e5-21f0-46b6-b62c-9b1b6b658cd1");
        public readonly static Guid AVDecVideoDXVABusEncryption = new Guid("42153c8b-fd0b-4765-a462-ddd9e8bcc388");
        public readonly static Guid AVDecVideoDXVAMode = new Guid("f758f09e-7337-4ae7-8387-73dc2d54e67d");
        public readonly static Guid AVDecVideoDropPicWithMissingRef = new Guid("f8226383-14c2-4567-9734-5004e96ff887");
        public readonly static Guid AVDecVideoFastDecodeMode = new Guid("6b529f7d-d3b1-49c6-a999-9ec6911bedbf");
        public readonly static Guid AVDecVideoH264ErrorConcealment = new Guid("ececace8-3436-462c-9294-cd7bacd758a9");
        /// <summary>
        /// The example registers this one as not modifiable with a UInt32 value, so it is only read
        /// there.
        /// </summary>
        public readonly static Guid AVDecVideoImageSize = new Guid("5ee5747c-6801-4cab-aaf1-6248fa841ba4");
        public readonly static Guid AVDecVideoInputScanType = new Guid("38477e1f-0ea7-42cd-8cd1-130ced57c580");
        public readonly static Guid AVDecVideoMPEG2ErrorConcealment = new Guid("9d2bfe18-728d-48d2-b358-bc7e436c6674");
        public readonly static Guid AVDecVideoPixelAspectRatio = new Guid("b0cf8245-f32d-41df-b02c-87bd304d12ab");
        public readonly static Guid AVDecVideoSWPowerLevel = new Guid("fb5d2347-4dd8-4509-aed0-db5fa9aa93f4");
        public readonly static Guid AVDecVideoSoftwareDeinterlaceMode = new Guid("0c08d1ce-9ced-4540-bae3-ceb380141109");
        public readonly static Guid AVDecVideoThumbnailGenerationMode = new Guid("2efd8eee-1150-4328-9cf5-66dce933fcf4");
    }
}
