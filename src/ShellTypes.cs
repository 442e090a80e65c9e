/*
 * Declares constants and one marshalled record for native Windows calls. They cover
 * file-association query flags and string kinds, display device-capability indexes, and flags for
 * a shell file-info request together with the record that such a request fills.
 */
using System;
using System.Runtime.InteropServices;

namespace MMO
{
	[Flags]
	internal enum ASSOCF
	{
		INIT_NOREMAPCLSID = 0x1,
		INIT_BYEXENAME = 0x2,
		/// <summary>
		/// This shares 0x2 with INIT_BYEXENAME, so the two names are interchangeable.
		/// </summary>
		OPEN_BYEXENAME = 0x2,
		INIT_DEFAULTTOSTAR = 0x4,
		INIT_DEFAULTTOFOLDER = 0x8,
		NOUSERSETTINGS = 0x10,
		NOTRUNCATE = 0x20,
		VERIFY = 0x40,
		REMAPRUNDLL = 0x80,
		NOFIXUPS = 0x100,
		IGNOREBASECLASS = 0x200,
		INIT_IGNOREUNKNOWN = 0x400
	}

	internal enum ASSOCSTR
	{
		/// <summary>
		/// Members after COMMAND count on from 1, so SHELLEXTENSION is 16.
		/// </summary>
		COMMAND = 1,
		EXECUTABLE,
		FRIENDLYDOCNAME,
		FRIENDLYAPPNAME,
		NOOPEN,
		SHELLNEWVALUE,
		DDECOMMAND,
		DDEIFEXEC,
		DDEAPPLICATION,
		DDETOPIC,
		INFOTIP,
		QUICKTIP,
		TILEINFO,
		CONTENTTYPE,
		DEFAULTICON,
		SHELLEXTENSION
	}

	public enum DeviceCap
	{
		DRIVERVERSION = 0,
		TECHNOLOGY = 2,
		HORZSIZE = 4,
		VERTSIZE = 6,
		HORZRES = 8,
		VERTRES = 10,
		BITSPIXEL = 12,
		PLANES = 14,
		NUMBRUSHES = 16,
		NUMPENS = 18,
		NUMMARKERS = 20,
		NUMFONTS = 22,
		NUMCOLORS = 24,
		PDEVICESIZE = 26,
		CURVECAPS = 28,
		LINECAPS = 30,
		POLYGONALCAPS = 32,
		TEXTCAPS = 34,
		CLIPCAPS = 36,
		RASTERCAPS = 38,
		ASPECTX = 40,
		ASPECTY = 42,
		ASPECTXY = 44,
		SHADEBLENDCAPS = 45,
		LOGPIXELSX = 88,
		LOGPIXELSY = 90,
		SIZEPALETTE = 104,
		NUMRESERVED = 106,
		COLORRES = 108,
		PHYSICALWIDTH = 110,
		PHYSICALHEIGHT = 111,
		PHYSICALOFFSETX = 112,
		PHYSICALOFFSETY = 113,
		SCALINGFACTORX = 114,
		SCALINGFACTORY = 115,
		VREFRESH = 116,
		DESKTOPVERTRES = 117,
		DESKTOPHORZRES = 118,
		BLTALIGNMENT = 119
	}

	/// <summary>
	/// CharSet.Auto marshals both strings as inline character arrays of 260 and 80 characters in
	/// the platform's default width.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	[Flags]
	internal enum SHGFI
	{
		ICON = 0x100,
		DISPLAYNAME = 0x200,
		TYPENAME = 0x400,
		ATTRIBUTES = 0x800,
		ICONLOCATION = 0x1000,
		EXETYPE = 0x2000,
		SYSICONINDEX = 0x4000,
		LINKOVERLAY = 0x8000,
		SELECTED = 0x10000,
		ATTR_SPECIFIED = 0x20000,
		/// <summary>
		/// Because LARGEICON is zero, testing it with a bitwise AND always gives zero. A large icon
		/// is what a request gets when SMALLICON is not set.
		/// </summary>
		LARGEICON = 0x0,
		SMALLICON = 0x1,
		OPENICON = 0x2,
		SHELLICONSIZE = 0x4,
		PIDL = 0x8,
		USEFILEATTRIBUTES = 0x10,
		ADDOVERLAYS = 0x20,
		OVERLAYINDEX = 0x40
	}
}
