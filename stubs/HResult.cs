namespace Alvotor.DirectX.Stubs {
    /// <summary>
    /// The HRESULT codes the stand-in filters answer with.
    /// </summary>
    internal static class HResult {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_INVALIDARG = unchecked((int)0x80070057);
    }
}
