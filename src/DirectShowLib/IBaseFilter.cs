using System.Runtime.InteropServices;

namespace Alvotor.DirectX.DirectShowLib {
    /// <summary>
    /// DirectShow's filter interface. The wrappers only cast it with "as" to a filter's own
    /// settings interface (a QueryInterface on a real filter), so no method is declared.
    /// </summary>
    [ComImport]
    [Guid("56a86895-0ad4-11ce-b03a-0020af0ba770")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilter {
    }
}
