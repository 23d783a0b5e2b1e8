using System;
using System.Runtime.InteropServices;

namespace ObveRo
{
/// <summary>
/// Win32 declarations used to reach the document of an Internet Explorer window from its handle.
/// </summary>
public class NativeWin32
{
  /// <summary>
  /// Passed as fuFlags so SendMessageTimeout returns at once, instead of waiting out the timeout,
  /// when the window's thread is hung.
  /// </summary>
  public const uint SMTO_ABORTIFHUNG = 0x0002;

  [DllImport("user32.dll", CharSet = CharSet.Unicode)]
  public static extern uint RegisterWindowMessage(string lpString);

  [DllImport("user32.dll", CharSet = CharSet.Unicode)]
  public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam, uint fuFlags, uint uTimeout, out UIntPtr lpdwResult);

  /// <summary>
  /// With PreserveSig = false, a failing HRESULT is thrown as an exception.
  /// </summary>
  [DllImport("oleacc.dll", PreserveSig = false)]
  [return: MarshalAs(UnmanagedType.Interface)]
  public static extern object ObjectFromLresult(UIntPtr lResult, [MarshalAs(UnmanagedType.LPStruct)] Guid refiid, IntPtr wParam);
}
}
