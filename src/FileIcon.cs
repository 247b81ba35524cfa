/*
 * Turns a file path into its shell icon as a frozen WPF BitmapSource. One route asks SHGetFileInfo
 * for the file's index in the system image list, fetches the image list of the requested size by
 * ordinal, and pulls an HICON out of it with GetIcon. The other route, GetLargeIcon, has
 * SHGetFileInfo return the HICON directly. Either way the HICON is copied into a bitmap, then
 * destroyed. Freezing makes the bitmap readable from other threads.
 */
using System.Runtime.InteropServices;
using System;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows;

namespace DalviTix {
public class FileIcon
{
    private const int ILD_TRANSPARENT = 1;
    private const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

    private const uint SHGFI_SYSICONINDEX = 0x00004000;
    private const uint SHGFI_ICON = 0x000000100;
    /// <summary>
    /// SHGFI_LARGEICON is zero, so OR-ing it in adds nothing: large is the default size for
    /// SHGFI_ICON.
    /// </summary>
    private const uint SHGFI_LARGEICON = 0x000000000;
    private const uint SHGFI_SMALLICON = 0x000000001;

    /// <summary>
    /// Image-list indices passed to SHGetImageList; they select the icon size.
    /// </summary>
    private const int SHIL_EXTRALARGE = 2;
    private const int SHIL_JUMBO = 4;

    [DllImport("Shell32.dll")]
    public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, uint uFlags);

    /// <summary>
    /// Imported by ordinal, not by name.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "#727")]
    private extern static int SHGetImageList(int iImageList, ref Guid riid, out IImageList ppv);

    [DllImport("user32")]
    public static extern int DestroyIcon(IntPtr hIcon);

    public static BitmapSource GetIconFromImageList(string file, int list)
    {
        SHFILEINFO shFileInfo = new SHFILEINFO();
        IntPtr result = SHGetFileInfo(file, FILE_ATTRIBUTE_NORMAL, ref shFileInfo,
                System.Runtime.InteropServices.Marshal.SizeOf(shFileInfo),
                SHGFI_SYSICONINDEX);
        // A zero result means the shell found no icon index, and callers then get null instead of
        // a bitmap.
        if (result.ToInt32() == 0)
            return null;

        IImageList imageList;

        // Matches the Guid on IImageList, so the returned pointer is used through that interface.
        Guid iidImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");
        SHGetImageList(list, ref iidImageList, out imageList);

        IntPtr hIcon = IntPtr.Zero;
        // iIcon, filled by the first call, indexes into the chosen list.
        imageList.GetIcon(shFileInfo.iIcon, ILD_TRANSPARENT, ref hIcon);

        BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(
                  hIcon,
                  System.Windows.Int32Rect.Empty,
                  System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        icon.Freeze();
        // The HICON belongs to the caller and is destroyed once the bitmap copy exists.
        DestroyIcon(hIcon);
        return icon;
    }

    public static BitmapSource GetExtraLargeIcon(string file)
    {
        return GetIconFromImageList(file, SHIL_EXTRALARGE);
    }

    public static BitmapSource GetJumboIcon(string file)
    {
        return GetIconFromImageList(file, SHIL_JUMBO);
    }

    public static BitmapSource GetLargeIcon(string file)
    {
        SHFILEINFO shFileInfo = new SHFILEINFO();
        SHGetFileInfo(file, 0, ref shFileInfo,
                System.Runtime.InteropServices.Marshal.SizeOf(shFileInfo),
                SHGFI_ICON | SHGFI_LARGEICON);

        BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(
                  shFileInfo.hIcon,
                  System.Windows.Int32Rect.Empty,
                  System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        icon.Freeze();
        DestroyIcon(shFileInfo.hIcon);

        return icon;
    }
}

/// <summary>
/// Filled by SHGetFileInfo; the character set is that of its DllImport.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct SHFILEINFO
{
    public IntPtr hIcon;
    public int iIcon;
    public uint dwAttributes;
    /// <summary>
    /// ByValTStr buffers are inlined at fixed sizes, so Marshal.SizeOf gives the native struct size
    /// passed as cbFileInfo.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
    public string szDisplayName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string szTypeName;
}

/// <summary>
/// The shell's image list, in vtable order up to GetIcon, the one method called; the methods
/// before it only hold their slots.
/// </summary>
[ComImport]
[Guid("46EB5926-582E-4017-9FDF-E8998DAA0950")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
interface IImageList
{
    void Add();
    void ReplaceIcon();
    void SetOverlayImage();
    void Replace();
    void AddMasked();
    void Draw();
    void Remove();
    /// <summary>
    /// PreserveSig returns the HRESULT as an int rather than throwing on failure.
    /// </summary>
    [PreserveSig]
    int GetIcon(int i, int flags, ref IntPtr picon);
}

} // end of namespace
