/*
 * Declares COM interop views of the shell's ITaskbarList, ITaskbarList2 and ITaskbarList3
 * interfaces and the TaskbarList coclass interface, plus the TBPFLAG and TBATFLAG flag enums.
 */
using System;
using System.Runtime.InteropServices;

namespace PCApp
{
    public enum TBPFLAG : int
    {
        TBPF_NOPROGRESS = 0,
        TBPF_INDETERMINATE = 1,
        TBPF_NORMAL = 2,
        TBPF_ERROR = 4,
        TBPF_PAUSED = 8
    }

    public enum TBATFLAG : int
    {
        TBATF_USEMDITHUMBNAIL = 0x0001,
        TBATF_USEMDILIVEPREVIEW = 0x0002
    }

    [
    ComImportAttribute(),
    GuidAttribute("56FDF342-FD6D-11D0-958A-006097C9A090"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface ITaskbarList
    {
        void HrInit();
        void AddTab([In]IntPtr hwnd);
        void DeleteTab([In]IntPtr hwnd);
        void ActivateTab([In]IntPtr hwnd);
        void SetActivateAlt([In]IntPtr hwnd);
    }

    [
    ComImportAttribute(),
    GuidAttribute("602D4995-B13A-429B-A66E-1935E44F4317"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface ITaskbarList2 : ITaskbarList
    {
        /// <summary>
        /// The base methods are redeclared with new, in the same order, because an IUnknown-based
        /// interop interface maps methods to vtable slots by declaration order and does not include
        /// inherited members. MarkFullscreenWindow must therefore stay last.
        /// </summary>
        new void HrInit();
        new void AddTab([In]IntPtr hwnd);
        new void DeleteTab([In]IntPtr hwnd);
        new void ActivateTab([In]IntPtr hwnd);
        new void SetActivateAlt([In]IntPtr hwnd);
        void MarkFullscreenWindow([In] IntPtr hwnd, [In] int fFullscreen);
    }	

    [
    ComImportAttribute(),
    GuidAttribute("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF"),
    InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface ITaskbarList3 : ITaskbarList2
    {
        new void HrInit();
        new void AddTab([In]IntPtr hwnd);
        new void DeleteTab([In]IntPtr hwnd);
        new void ActivateTab([In]IntPtr hwnd);
        new void SetActivateAlt([In]IntPtr hwnd);
        new void MarkFullscreenWindow([In] IntPtr hwnd, [In] int fFullscreen);
        void SetProgressValue([In] IntPtr hwnd, [In] ulong ullCompleted, [In] ulong ullTotal);
        void SetProgressState([In] IntPtr hwnd, [In] TBPFLAG tbpFlags);
    }

    [
    ComImportAttribute(),
    GuidAttribute("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF"),
    CoClassAttribute(typeof(TaskbarListClass))
    ]
    public interface TaskbarList : ITaskbarList3
    {
    }
}
