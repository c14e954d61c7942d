/*
 * Low-level helpers read and write fixed byte offsets in property sets, page objects, render
 * caches, effect settings, database records and a read/write semaphore. Every CObjectProperties
 * setter and getter shown uses a mask of set bits at offset 4 and a mask of conflict bits at
 * offset 8. Merging several objects' values therefore leaves a property readable only when all of
 * them agreed. Rectangle page objects save a 16-bit flag word at offset 60 into offset 330 and
 * later restore it, reporting each flipped bit through hyn. The static initialisers igj and igk
 * must run in that order, because cqd is derived from cqb.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Reads the property guarded by bit 0x1000 from offset 304, returning 1 only if the bit is set
	/// in the mask at offset 4 and clear in the conflict mask at offset 8; otherwise the output is
	/// left untouched and 0 is returned.
	/// </summary>
	internal unsafe static int icf(CObjectProperties* a, uint* ForegroundColor)
	{
		if ((*(int*)((nint)a + 4) & 0x1000) != 0 && (*(int*)((nint)a + 8) & 0x1000) == 0)
		{
			*(int*)ForegroundColor = *(int*)((nint)a + 304);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// With fMerge nonzero and the style already set, a different nStyle only raises the conflict
	/// bit and keeps the stored value. Otherwise the style is stored fresh: the set bit is raised,
	/// the conflict bit cleared and the value written at offset 286. Example: stored 3, merged 5
	/// makes ich return 0 afterwards.
	/// </summary>
	internal unsafe static void icg(CObjectProperties* a, uint nStyle, int fMerge)
	{
		if (fMerge != 0 && (*(int*)((nint)a + 4) & 0x20000) != 0)
		{
			if (*(int*)((nint)a + 286) != (int)nStyle)
			{
				*(int*)((nint)a + 8) = *(int*)((nint)a + 8) | 0x20000;
			}
		}
		else
		{
			*(int*)((nint)a + 4) = *(int*)((nint)a + 4) | 0x20000;
			*(int*)((nint)a + 8) = *(int*)((nint)a + 8) & -131073;
			*(int*)((nint)a + 286) = (int)nStyle;
		}
	}

	/// <summary>
	/// Succeeds only when the style was set and no merge disagreed, mirroring icg's bit 0x20000.
	/// </summary>
	internal unsafe static int ich(CObjectProperties* a, uint* nStyle)
	{
		if ((*(int*)((nint)a + 4) & 0x20000) != 0 && (*(int*)((nint)a + 8) & 0x20000) == 0)
		{
			*(int*)nStyle = *(int*)((nint)a + 286);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Same set-and-not-conflicting test as icf, using bit 2 and the value at offset 16.
	/// </summary>
	internal unsafe static int icj(CObjectProperties* a, uint* ForegroundColor)
	{
		if ((*(int*)((nint)a + 4) & 2) != 0 && (*(int*)((nint)a + 8) & 2) == 0)
		{
			*(int*)ForegroundColor = *(int*)((nint)a + 16);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Same merge rule as icg, applied to the gradient blend color at offset 20 under bit 0x8000.
	/// </summary>
	internal unsafe static void ick(CObjectProperties* a, uint GradientBlendColor, int fMerge)
	{
		if (fMerge != 0 && (*(int*)((nint)a + 4) & 0x8000) != 0)
		{
			if (*(int*)((nint)a + 20) != (int)GradientBlendColor)
			{
				*(int*)((nint)a + 8) = *(int*)((nint)a + 8) | 0x8000;
			}
		}
		else
		{
			*(int*)((nint)a + 4) = *(int*)((nint)a + 4) | 0x8000;
			*(int*)((nint)a + 8) = *(int*)((nint)a + 8) & -32769;
			*(int*)((nint)a + 20) = (int)GradientBlendColor;
		}
	}

	/// <summary>
	/// Returns the blend color written by ick unless a merge marked it conflicting.
	/// </summary>
	internal unsafe static int icl(CObjectProperties* a, uint* GradientBlendColor)
	{
		if ((*(int*)((nint)a + 4) & 0x8000) != 0 && (*(int*)((nint)a + 8) & 0x8000) == 0)
		{
			*(int*)GradientBlendColor = *(int*)((nint)a + 20);
			return 1;
		}
		return 0;
	}

	internal unsafe static void icm(CObjectProperties* a, short nType, int fMerge)
	{
	}

	/// <summary>
	/// Reads a 16-bit value at offset 14 under bit 0x4000, with the same set-and-not-conflicting
	/// rule as the other getters.
	/// </summary>
	internal unsafe static int icn(CObjectProperties* a, short* nType)
	{
		if ((*(int*)((nint)a + 4) & 0x4000) != 0 && (*(int*)((nint)a + 8) & 0x4000) == 0)
		{
			*nType = *(short*)((nint)a + 14);
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Background colors are compared and stored as RColor structures at offset 148 rather than as
	/// plain integers, so the merge test goes through hck and the store through hcp.
	/// </summary>
	internal unsafe static void ico(CObjectProperties* a, RColor* crBackground, int fMerge)
	{
		if (fMerge != 0 && (*(int*)((nint)a + 4) & 0x10000) != 0)
		{
			// A nonzero result from hck is taken as a mismatch and marks bit 0x10000 as
			// conflicting.
			if (hck((RColor*)((nint)a + 148), crBackground) != 0)
			{
				*(int*)((nint)a + 8) = *(int*)((nint)a + 8) | 0x10000;
			}
		}
		else
		{
			*(int*)((nint)a + 4) = *(int*)((nint)a + 4) | 0x10000;
			*(int*)((nint)a + 8) = *(int*)((nint)a + 8) & -65537;
			hcp((RColor*)((nint)a + 148), crBackground);
		}
	}

	internal unsafe static int icp(CObjectProperties* a, RColor* crBackground)
	{
		if ((*(int*)((nint)a + 4) & 0x10000) != 0 && (*(int*)((nint)a + 8) & 0x10000) == 0)
		{
			// hcp gets the caller's structure first and the stored color second, the reverse of
			// the order used when storing in ico.
			hcp(crBackground, (RColor*)((nint)a + 148));
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Merging follows the same rule as the other setters, but a fresh store also hands the values
	/// to hxr and hxq, using the first field of the properties as their first argument.
	/// </summary>
	internal unsafe static void icq(CObjectProperties* a, int lWarpField, int fMerge)
	{
		if (fMerge != 0 && (*(int*)((nint)a + 4) & 0x2000) != 0)
		{
			if (*(int*)((nint)a + 308) != lWarpField)
			{
				*(int*)((nint)a + 8) = *(int*)((nint)a + 8) | 0x2000;
			}
		}
		else
		{
			uint num = *(uint*)a;
			// When the first field is zero, a non-merge call changes nothing: neither the flags
			// nor the stored value are updated.
			if (num != 0)
			{
				int num2 = *(int*)((nint)a + 308);
				if (num2 != 0)
				{
					// The previous nonzero value is passed to hxr and cleared before the new one
					// is recorded, so it is never handed over twice.
					hxr(num, num2);
					*(int*)((nint)a + 308) = 0;
				}
				// A zero lWarpField is stored without calling hxq.
				if (lWarpField != 0)
				{
					hxq(*(int*)a, lWarpField);
				}
				*(int*)((nint)a + 4) = *(int*)((nint)a + 4) | 0x2000;
				*(int*)((nint)a + 8) = *(int*)((nint)a + 8) & -8193;
				*(int*)((nint)a + 308) = lWarpField;
			}
		}
	}

	/// <summary>
	/// Returns the value stored by icq when bit 0x2000 is set and not in conflict.
	/// </summary>
	internal unsafe static int icr(CObjectProperties* a, int* lWarpField)
	{
		if ((*(int*)((nint)a + 4) & 0x2000) != 0 && (*(int*)((nint)a + 8) & 0x2000) == 0)
		{
			*lWarpField = *(int*)((nint)a + 308);
			return 1;
		}
		return 0;
	}

	internal unsafe static void idc(PMGPageObject* a, int lPage)
	{
		*(int*)((nint)a + 92) = lPage;
	}

	/// <summary>
	/// Fills the caller's timestamp with two zero fields and returns the same pointer; the page
	/// object is not read.
	/// </summary>
	internal unsafe static CTimeStamp* idd(PMGPageObject* a, CTimeStamp* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		return b;
	}

	internal unsafe static short ide(PMGPageObject* a, void** data)
	{
		return *(short*)((nint)a + 84);
	}

	internal unsafe static short idf(PMGPageObject* a, void** data)
	{
		return *(short*)((nint)a + 86);
	}

	/// <summary>
	/// Uses the 32-bit value at offset 14 as the first argument to both calls; hxo runs only for a
	/// positive value at offset 64, hya only for a nonzero one at offset 128.
	/// </summary>
	internal unsafe static void idg(PMGPageObject* a)
	{
		int num = *(int*)((nint)a + 64);
		if (num > 0)
		{
			hxo(*(int*)((nint)a + 14), num);
		}
		int num2 = *(int*)((nint)a + 128);
		if (num2 != 0)
		{
			hya(*(int*)((nint)a + 14), num2, checked((short)0));
		}
	}

	internal unsafe static void idj(HyperlinkData* a)
	{
		jxu((ATL.bq*)((nint)a + 4));
	}

	internal unsafe static int idm(PMGPageObject* a, PPNT* p)
	{
		return 0;
	}

	internal unsafe static int idn(PMGPageObject* a, sbyte* buffer, short size, short max_width)
	{
		return 0;
	}

	internal unsafe static HICON__* ido(PMGPageObject* a)
	{
		return null;
	}

	/// <summary>
	/// Like the second half of idg, but the field at offset 128 is zeroed after hya so a repeated
	/// call does nothing.
	/// </summary>
	internal unsafe static void idq(PMGPageObject* a)
	{
		int num = *(int*)((nint)a + 128);
		if (num != 0)
		{
			hya(*(int*)((nint)a + 14), num, checked((short)0));
			*(int*)((nint)a + 128) = 0;
		}
	}

	/// <summary>
	/// Allocates 194 bytes and initialises them through ffy; the result is returned as the base
	/// state type.
	/// </summary>
	internal unsafe static PageObjectState* idt(PMGPageObject* a)
	{
		PMGPageObjectState* ptr = (PMGPageObjectState*)@new(194u);
		// flag stays false only if ffy throws, and in that case the finally block frees the
		// allocation before the exception propagates.
		bool flag = false;
		PMGPageObjectState* result;
		try
		{
			// A failed allocation gives a null result without calling ffy.
			if (ptr != null)
			{
				result = (PMGPageObjectState*)ffy(ptr);
				flag = true;
			}
			else
			{
				result = (PMGPageObjectState*)null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete((void*)ptr);
			}
		}
		return (PageObjectState*)result;
	}

	internal unsafe static void idv(PMGPageObject* a, int fOnPage)
	{
		*(int*)((nint)a + 30) = fOnPage;
	}

	internal unsafe static int idw(PMGPageObject* a)
	{
		return *(int*)((nint)a + 30);
	}

	internal unsafe static void idx(PMGPageObject* a, COutlinePath* Path, PBOX* pClipBox, ETextFlow flowtype)
	{
	}

	internal unsafe static int idy(PMGPageObject* a)
	{
		return *(int*)((nint)a + 88);
	}

	internal unsafe static void idz(PMGPageObject* a, int lFlowAround)
	{
		*(int*)((nint)a + 88) = lFlowAround;
	}

	internal unsafe static void iea(PMGPageObject* a, CObjectProperties* Properties)
	{
	}

	internal unsafe static int ieb(PMGPageObject* a, CObjectProperties* Properties)
	{
		return 0;
	}

	internal unsafe static void iec(PMGPageObject* a, int fSelected)
	{
	}

	/// <summary>
	/// Frees the buffer at offset 26 only when present, zeroes the pointer so a second call cannot
	/// free it again, and always clears bit 0x4 of the flags at offset 24.
	/// </summary>
	internal unsafe static void ied(PMGPageObject* a)
	{
		uint num = *(uint*)((nint)a + 26);
		if (num != 0)
		{
			delete(num);
			*(int*)((nint)a + 26) = 0;
		}
		*(short*)((nint)a + 24) = (short)(*(ushort*)((nint)a + 24) & 0xFFFBu);
	}

	internal unsafe static byte ief(PMGPageObject* a)
	{
		return *(byte*)((nint)a + 132);
	}

	/// <summary>
	/// Returns 1 only when the first byte of the shadow settings is nonzero and the float at offset
	/// 152 is nonzero or the one at 144 differs from 1; an enabled shadow with 0 and 1 there gives
	/// 0.
	/// </summary>
	internal unsafe static byte ieg(PMGPageObject* a)
	{
		if (*(byte*)((nint)a + 132) != 0 && (*(float*)((nint)a + 152) != 0f || *(float*)((nint)a + 144) != 1f))
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Copies the object's shadow settings out into the caller's structure.
	/// </summary>
	internal unsafe static void ieh(PMGPageObject* a, RSoftShadowSettings* fShadowSettings)
	{
		ilo(fShadowSettings, (RSoftShadowSettings*)((nint)a + 132));
	}

	/// <summary>
	/// Copies the caller's shadow settings into the object; ilo skips the copy when both pointers
	/// are the same.
	/// </summary>
	internal unsafe static void iei(PMGPageObject* a, RSoftShadowSettings* fShadowSettings)
	{
		ilo((RSoftShadowSettings*)((nint)a + 132), fShadowSettings);
	}

	internal unsafe static byte iej(PMGPageObject* a)
	{
		return *(byte*)((nint)a + 156);
	}

	internal unsafe static void iek(PMGPageObject* a, RSoftGlowSettings* fGlowSettings)
	{
		// Copies the glow settings at offset 156 out to the caller; iel copies in the other
		// direction.
		ilj(fGlowSettings, (RSoftGlowSettings*)((nint)a + 156));
	}

	internal unsafe static void iel(PMGPageObject* a, RSoftGlowSettings* fGlowSettings)
	{
		ilj((RSoftGlowSettings*)((nint)a + 156), fGlowSettings);
	}

	internal unsafe static byte iem(PMGPageObject* a)
	{
		return 0;
	}

	internal unsafe static byte ien(PMGPageObject* a)
	{
		return 0;
	}

	internal unsafe static byte ieo(PMGPageObject* a)
	{
		return 0;
	}

	/// <summary>
	/// Returns true only if every bit of uCapability is present in the word at offset 34 and, when
	/// uCapabilityEx is nonzero, every bit of it in the word at 38. Example: flags 0x6 with
	/// uCapability 0x2 gives true, 0x3 gives false; uCapability 0 always gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool iep(PMGPageObject* a, uint uCapability, uint uCapabilityEx)
	{
		bool result = false;
		if (uCapability != 0)
		{
			result = ((*(int*)((nint)a + 34) & (int)uCapability) == (int)uCapability) ? true : false;
			if (result && uCapabilityEx != 0)
			{
				result = ((*(int*)((nint)a + 38) & (int)uCapabilityEx) == (int)uCapabilityEx) ? true : false;
			}
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ieu(PMGPageObject* a)
	{
		// Converts the angle at offset 42 by 360 / cqd, where cqd is twice cqb and cqb is 2 *
		// asin(1), so the factor is 360 over two pi; an angle of pi/2 becomes 90.
		double num = (float)(360.0 / cqd * (float)(*(double*)((nint)a + 42)));
		// The equality tests are exact after rounding to float, so only angles that convert to
		// exactly 0, 90, 180 or 270 return true.
		if (0.0 == num)
		{
			return true;
		}
		if (90.0 == num)
		{
			return true;
		}
		if (180.0 == num)
		{
			return true;
		}
		if (270.0 == num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates a solid (style 0), one-pixel GDI pen with color 0xFFFFFF; the returned pen is a GDI
	/// object the caller must release with DeleteObject.
	/// </summary>
	internal unsafe static HPEN__* iey(RectPageObject* a)
	{
		return CreatePen(0, 1, 0xFFFFFFu);
	}

	/// <summary>
	/// Saves the current flag word into offset 330, then clears only those requested bits that are
	/// set now, reporting them to hyn first. Example: flags 0x5 and which 0x6 give 0x4, leaving
	/// flags 0x1.
	/// </summary>
	internal unsafe static void iez(RectPageObject* a, ushort which)
	{
		ushort num = *(ushort*)((nint)a + 60);
		*(ushort*)((nint)a + 330) = num;
		// Masking with the current flags means bits that are already clear are neither reported
		// nor toggled.
		which = (ushort)((uint)num & (uint)which);
		if (which != 0)
		{
			hyn(*(int*)((nint)a + 14), (PMGPageObject*)a, (short)which);
			*(short*)((nint)a + 60) = (short)(which ^ *(ushort*)((nint)a + 60));
		}
	}

	/// <summary>
	/// Restores the flags saved by iez: the bits that differ from the saved copy are flipped back
	/// and passed to hyn. Continuing iez's example, 0x1 against 0x5 gives 0x4 and the flags return
	/// to 0x5.
	/// </summary>
	internal unsafe static void ifa(RectPageObject* a)
	{
		ushort num = *(ushort*)((nint)a + 60);
		ushort num2 = (ushort)((uint)(*(ushort*)((nint)a + 330)) ^ (uint)num);
		if (num2 != 0)
		{
			*(short*)((nint)a + 60) = (short)(num ^ num2);
			hyn(*(int*)((nint)a + 14), (PMGPageObject*)a, (short)num2);
		}
	}

	internal unsafe static int ifc(RectPageObject* a)
	{
		return 0;
	}

	/// <summary>
	/// Reports bit 1 to hyn, clears bit 128 of the flags at offset 24 when cropping or bit 64
	/// otherwise, then restores the saved flag word the same way as ifa.
	/// </summary>
	internal unsafe static void ifj(RectPageObject* a, OBJECT_HANDLE handle, int fCropping)
	{
		hyn(*(int*)((nint)a + 14), (PMGPageObject*)a, 1);
		int num = (fCropping != 0) ? 128 : 64;
		*(short*)((nint)a + 24) = (short)(~num & *(ushort*)((nint)a + 24));
		ushort num2 = *(ushort*)((nint)a + 60);
		ushort num3 = (ushort)((uint)(*(ushort*)((nint)a + 330)) ^ (uint)num2);
		if (num3 != 0)
		{
			*(short*)((nint)a + 60) = (short)(num2 ^ num3);
			hyn(*(int*)((nint)a + 14), (PMGPageObject*)a, (short)num3);
		}
	}

	/// <summary>
	/// Clears bit 0x400 of the flags at offset 62 and zeroes the field at offset 232.
	/// </summary>
	internal unsafe static void ifo(RectPageObject* a)
	{
		*(short*)((nint)a + 62) = (short)(*(ushort*)((nint)a + 62) & 0xFBFFu);
		*(int*)((nint)a + 232) = 0;
	}

	/// <summary>
	/// Scales four points, stored as x,y int pairs, from oldrect onto newrect, rounding half up
	/// with floor(v + 0.5). Example: old (0,0,10,10) to new (100,100,120,110) gives x scale 2 and y
	/// scale 1, so (5,5) becomes (110,105).
	/// </summary>
	internal unsafe static int adjust_vertices(PPNT* Verts, PBOX* oldrect, PBOX* newrect)
	{
		int num = *(int*)oldrect;
		int num2 = *(int*)((nint)oldrect + 4);
		int num3 = *(int*)((nint)oldrect + 8) - num;
		// A zero-width or zero-height old rectangle would divide by zero, so the points are left
		// as they are and 0 is returned.
		if (num3 == 0)
		{
			return 0;
		}
		int num4 = *(int*)((nint)oldrect + 12) - num2;
		if (num4 == 0)
		{
			return 0;
		}
		int num5 = *(int*)newrect;
		int num6 = *(int*)((nint)newrect + 4);
		int num7 = *(int*)((nint)newrect + 8) - num5;
		int num8 = *(int*)((nint)newrect + 12) - num6;
		// When the size is unchanged the points are not moved even if the rectangle's position
		// changed, and 0 is returned.
		if (num3 == num7 && num4 == num8)
		{
			return 0;
		}
		double num9 = (double)num7 / (double)num3;
		double num10 = (double)num8 / (double)num4;
		int i = 0;
		do
		{
			*(int*)((nint)Verts + i * 8) = (int)Math.Floor((*(int*)((nint)Verts + i * 8) - num) * num9 + 0.5) + num5;
			*(int*)((nint)Verts + i * 8 + 4) = (int)Math.Floor((*(int*)((nint)Verts + i * 8 + 4) - num2) * num10 + 0.5) + num6;
			i++;
		}
		while (i < 4);
		return 1;
	}

	/// <summary>
	/// Bit 0 of the word at offset 286 is the flag that ige sets or clears; other bits are
	/// preserved.
	/// </summary>
	internal unsafe static int igd(RectPageObject* a)
	{
		return ((*(int*)((nint)a + 286) & 1) == 1) ? 1 : 0;
	}

	internal unsafe static void ige(RectPageObject* a, [MarshalAs(UnmanagedType.U1)] bool bLock)
	{
		if (bLock)
		{
			*(int*)((nint)a + 286) = *(int*)((nint)a + 286) | 1;
		}
		else
		{
			*(int*)((nint)a + 286) = *(int*)((nint)a + 286) & -2;
		}
	}

	/// <summary>
	/// Registers igh to run at process exit through _atexit_m.
	/// </summary>
	internal unsafe static void igg()
	{
		_atexit_m((delegate*<void>)(&igh));
	}

	internal static void igj()
	{
		// Stores pi (2 * asin(1)) as a float; igk reads it, so this must run first.
		cqb = (float)(Math.Asin(1.0) * 2.0);
	}

	internal static void igk()
	{
		cqd = cqb * 2f;
	}

	internal unsafe static void igv(PNGDriver* a)
	{
	}

	/// <summary>
	/// Any error reported while decoding PNG data is turned into an UBI_E_UBIFF_DECODE_FAILED
	/// exception, so decoding unwinds rather than continuing.
	/// </summary>
	internal unsafe static void ihe(CPNGReader* a, png_struct_def* pStruct, sbyte* pszError)
	{
		ThrowErrorcodeException(ERRORCODE.UBI_E_UBIFF_DECODE_FAILED);
	}

	/// <summary>
	/// Warnings from the PNG decoder are ignored.
	/// </summary>
	internal unsafe static void ihf(CPNGReader* a, png_struct_def* pStruct, sbyte* pszWarning)
	{
	}

	/// <summary>
	/// Adds a curve from the current point at offsets 80/84 through (AX,AY) to (BX,BY), then makes
	/// the end point current; nothing happens when ihn returns 0.
	/// </summary>
	internal unsafe static void ihs(CPolyPolygon* a, int AX, int AY, int BX, int BY)
	{
		if (ihn(a) != 0)
		{
			ihu(a, *(int*)((nint)a + 80), *(int*)((nint)a + 84), AX, AY, BX, BY);
			*(int*)((nint)a + 80) = BX;
			*(int*)((nint)a + 84) = BY;
		}
	}

	/// <summary>
	/// Like ihs but with two control points, ending at (CX,CY), which becomes the new current
	/// point.
	/// </summary>
	internal unsafe static void iht(CPolyPolygon* a, int AX, int AY, int BX, int BY, int CX, int CY)
	{
		if (ihn(a) != 0)
		{
			ihv(a, *(int*)((nint)a + 80), *(int*)((nint)a + 84), AX, AY, BX, BY, CX, CY);
			*(int*)((nint)a + 80) = CX;
			*(int*)((nint)a + 84) = CY;
		}
	}

	/// <summary>
	/// Runs the three-argument ihw and then reads the width and height it leaves at offsets 116 and
	/// 120.
	/// </summary>
	internal unsafe static void ihw(CPolyPolygon* a, CPoint* ptBox, double dRot, int* nWidth, int* nHeight)
	{
		ihw(a, ptBox, dRot);
		*nWidth = *(int*)((nint)a + 116);
		*nHeight = *(int*)((nint)a + 120);
	}

	/// <summary>
	/// Same computation as the other overload, returning only the corner index left at offset 124.
	/// </summary>
	internal unsafe static void ihw(CPolyPolygon* a, CPoint* ptBox, double dRot, int* nFirstCorner)
	{
		ihw(a, ptBox, dRot);
		*nFirstCorner = *(int*)((nint)a + 124);
	}

	/// <summary>
	/// Passes the device-context handle at offset 4 of pDC, the point and count arrays at offsets 8
	/// and 40, and the polyline count at 64 to GDI PolyPolyline.
	/// </summary>
	internal unsafe static void ihx(CPolyPolygon* a, CDC* pDC)
	{
		PolyPolyline(*(int*)((nint)pDC + 4), *(int*)((nint)a + 8), *(int*)((nint)a + 40), *(ushort*)((nint)a + 64));
	}

	/// <summary>
	/// Swaps the two bytes of each of lCount 16-bit values in place, so 0x1234 becomes 0x3412; zero
	/// or negative counts change nothing.
	/// </summary>
	internal unsafe static void iim(ushort* pData, int lCount)
	{
		for (ushort* ptr = pData; lCount > 0; ptr = (ushort*)((nint)ptr + 2))
		{
			lCount--;
			byte b = *(byte*)ptr;
			*(byte*)ptr = *(byte*)((nint)ptr + 1);
			*(byte*)((nint)ptr + 1) = b;
		}
	}

	/// <summary>
	/// Reverses the byte order of one 32-bit value in place by swapping its halves and then the
	/// bytes inside each half, so 0x11223344 becomes 0x44332211.
	/// </summary>
	internal unsafe static void iin(uint* l)
	{
		ushort num = *(ushort*)l;
		*(ushort*)l = *(ushort*)((nint)l + 2);
		*(ushort*)((nint)l + 2) = num;
		byte b = *(byte*)l;
		*(byte*)l = *(byte*)((nint)l + 1);
		*(byte*)((nint)l + 1) = b;
		byte b2 = *(byte*)((nint)l + 2);
		*(byte*)((nint)l + 2) = *(byte*)((nint)l + 2 + 1);
		*(byte*)((nint)l + 2 + 1) = b2;
	}

	/// <summary>
	/// With modify nonzero, bumps the counter at offset 40 and passes the record to fmy before
	/// releasing it through fmx with 0; fmy's result is discarded, so only fmx's code is returned.
	/// </summary>
	internal unsafe static ERRORCODE ijj(DatabaseRecord* a, int modify)
	{
		if (modify != 0)
		{
			*(int*)((nint)a + 40) = *(int*)((nint)a + 40) + 1;
			fmy(*(int*)((nint)a + 48), a);
		}
		return fmx(*(int*)((nint)a + 48), a, 0);
	}

	internal unsafe static ERRORCODE ijk(DatabaseRecord* a)
	{
		return fmx(*(int*)((nint)a + 48), a, 1);
	}

	/// <summary>
	/// Increments the counter at offset 40 before fmy, just as ijj does when modify is nonzero.
	/// </summary>
	internal unsafe static ERRORCODE ijl(DatabaseRecord* a)
	{
		*(int*)((nint)a + 40) = *(int*)((nint)a + 40) + 1;
		return fmy(*(int*)((nint)a + 48), a);
	}

	internal unsafe static ERRORCODE ijm(DatabaseRecord* a)
	{
		return fmv(*(int*)((nint)a + 48), a);
	}

	internal unsafe static ERRORCODE ijo(DatabaseRecord* a, DatabaseRecord* record)
	{
		return ERRORCODE.UBI_E_DB_ERROR_NONE;
	}

	internal unsafe static void ijp(DatabaseRecord* a)
	{
	}

	internal unsafe static void ijq(DatabaseRecord* a)
	{
	}

	internal unsafe static void ijr(DatabaseRecord* a)
	{
	}

	/// <summary>
	/// Releases the record pointed to by pRecord through its own object at offset 48, not the one
	/// at a, and zeroes the caller's pointer so it cannot be released twice.
	/// </summary>
	internal unsafe static void ijt(DatabaseRecord* a, DatabaseRecord** pRecord)
	{
		uint num = *(uint*)pRecord;
		if (num != 0)
		{
			DatabaseRecord* a2 = (DatabaseRecord*)num;
			fmx(*(int*)((nint)a2 + 48), a2, 0);
			*(int*)pRecord = 0;
		}
	}

	/// <summary>
	/// Passes a nonzero record id and its type to fmv, then zeroes the caller's id; a zero id is
	/// skipped.
	/// </summary>
	internal unsafe static void iju(DatabaseRecord* a, int* lRecord, short nType)
	{
		int num = *lRecord;
		if (num != 0)
		{
			fmv(*(int*)((nint)a + 48), num, nType);
			*lRecord = 0;
		}
	}

	/// <summary>
	/// Builds a closed rectangle path: it moves to the top-left corner, draws lines through the
	/// other three corners and back, then calls hpl and hpk.
	/// </summary>
	internal unsafe static int ikb(RectangleObject* a, COutlinePath* Path, CRect* crObject, CRect* pcrOpenObject)
	{
		// Each coordinate's low 16 bits are moved into the upper half, so 3 becomes 196608 and -1
		// becomes -65536; values outside the 16-bit range lose their upper bits.
		int num = (ushort)(*(int*)crObject) << 16;
		int num2 = (ushort)(*(int*)((nint)crObject + 4)) << 16;
		int num3 = (ushort)(*(int*)((nint)crObject + 8)) << 16;
		int num4 = (ushort)(*(int*)((nint)crObject + 12)) << 16;
		hpm((COutlinePathArray*)Path, num, num2);
		hpn((COutlinePathArray*)Path, num3, num2);
		hpn((COutlinePathArray*)Path, num3, num4);
		hpn((COutlinePathArray*)Path, num, num4);
		hpn((COutlinePathArray*)Path, num, num2);
		hpl((COutlinePathArray*)Path);
		hpk((COutlinePathArray*)Path);
		return 1;
	}

	internal unsafe static int ikf(RectangleObject* a, sbyte* buffer, short size, short max_width)
	{
		return 1;
	}

	internal unsafe static ERRORCODE ikg(RectangleObject* a, PageObject* sobject)
	{
		return fsu((DrawingObject*)a, sobject);
	}

	/// <summary>
	/// Sets both components of the point to 1800 and reports success.
	/// </summary>
	internal unsafe static int ikh(RectangleObject* a, PPNT* p)
	{
		*(int*)((nint)p + 4) = 1800;
		*(int*)p = 1800;
		return 1;
	}

	internal unsafe static void ikk(RectangleObjectState* a)
	{
		ftf((DrawingObjectState*)a);
	}

	/// <summary>
	/// Copies the transform through gzi and every other cached field from b, then returns a so
	/// assignments can chain.
	/// </summary>
	internal unsafe static RRenderCache* ikm(RRenderCache* a, RRenderCache* b)
	{
		gzi((R2dTransform*)((nint)a + 4), (R2dTransform*)((nint)b + 4));
		*(short*)((nint)a + 28) = *(short*)((nint)b + 28);
		*(int*)((nint)a + 32) = *(int*)((nint)b + 32);
		*(int*)((nint)a + 36) = *(int*)((nint)b + 36);
		*(int*)((nint)a + 40) = *(int*)((nint)b + 40);
		*(int*)((nint)a + 44) = *(int*)((nint)b + 44);
		*(byte*)((nint)a + 48) = *(byte*)((nint)b + 48);
		*(byte*)((nint)a + 49) = *(byte*)((nint)b + 49);
		*(float*)((nint)a + 52) = *(float*)((nint)b + 52);
		*(float*)((nint)a + 52 + 4) = *(float*)((nint)b + 52 + 4);
		*(float*)((nint)a + 60) = *(float*)((nint)b + 60);
		*(float*)((nint)a + 60 + 4) = *(float*)((nint)b + 60 + 4);
		return a;
	}

	/// <summary>
	/// Returns 0 if the cache is not valid (byte 49 clear), the tint differs, or the size differs
	/// by more than the 0.01 tolerance; otherwise the transforms decide through gzl.
	/// </summary>
	internal unsafe static byte ikq(RRenderCache* a, short nTint, cx* size, R2dTransform* transform)
	{
		if (*(byte*)((nint)a + 49) == 0)
		{
			return 0;
		}
		if (nTint != *(short*)((nint)a + 28))
		{
			return 0;
		}
		if (ikw(size, (cx*)((nint)a + 52)) != 0)
		{
			return 0;
		}
		return gzl(transform, (R2dTransform*)((nint)a + 4));
	}

	internal unsafe static void ikr(RRenderCache* a, byte fEnable)
	{
		*(byte*)((nint)a + 48) = fEnable;
	}

	internal unsafe static void iks(RRenderCache* a)
	{
		ikp(a);
	}

	internal unsafe static void ikt(RRenderCache* a, uint renderThreshold)
	{
		*(int*)((nint)a + 32) = (int)renderThreshold;
	}

	/// <summary>
	/// Returns 1 when either component differs, as judged by AreFloatsEqual with tolerance 0.01, so
	/// it answers "not equal".
	/// </summary>
	internal unsafe static byte ikw(cx* a, cx* rhs)
	{
		byte result = ((AreFloatsEqual(*(float*)a, *(float*)rhs, 0.01f) == 0 || AreFloatsEqual(*(float*)((nint)a + 4), *(float*)((nint)rhs + 4), 0.01f) == 0) ? ((byte)1) : ((byte)0));
		return result;
	}

	/// <summary>
	/// Zeroes all four 16-bit counters; ile treats offset 6 as the hold count and offset 4 as a
	/// second count that decides whether storage is touched.
	/// </summary>
	internal unsafe static RW_Semaphore* ikx(RW_Semaphore* a)
	{
		*(short*)((nint)a + 6) = 0;
		*(short*)((nint)a + 4) = 0;
		*(short*)((nint)a + 2) = 0;
		*(short*)a = 0;
		return a;
	}

	/// <summary>
	/// Releases one hold: a zero count is an illegal unlock, and a count above 1 is just
	/// decremented. Only the last hold reaches the storage device.
	/// </summary>
	internal unsafe static ERRORCODE ile(RW_Semaphore* a, StorageDevice* device, int position, int fExclusive)
	{
		ushort num = *(ushort*)((nint)a + 6);
		if (num == 0)
		{
			return ERRORCODE.UBI_E_SEMAPHORE_ILLEGAL_UNLOCK;
		}
		if (num > 1)
		{
			*(short*)((nint)a + 6) = (short)(num - 1);
			return ERRORCODE.UBI_E_NONE;
		}
		if (*(ushort*)((nint)a + 4) == 0)
		{
			// ikz is tried at most ten times while it reports UBI_E_STORAGE_READ_ONLY: the counter
			// is decremented before each attempt, so the tenth failure returns that code. Any
			// other error returns at once.
			int num2 = 10;
			while (true)
			{
				num2--;
				ERRORCODE eRRORCODE = ikz(a, device, position, fExclusive);
				if (eRRORCODE == ERRORCODE.UBI_E_STORAGE_READ_ONLY)
				{
					if (num2 == 0)
					{
						return eRRORCODE;
					}
					continue;
				}
				if (eRRORCODE == ERRORCODE.UBI_E_NONE)
				{
					break;
				}
				return eRRORCODE;
			}
		}
		*(short*)((nint)a + 6) = (short)(*(ushort*)((nint)a + 6) - 1);
		num = *(ushort*)((nint)a + 2);
		if (num != 0)
		{
			*(short*)((nint)a + 2) = (short)(num - 1);
		}
		// ila runs only while the count at offset 4 is still zero.
		if (*(ushort*)((nint)a + 4) == 0)
		{
			ila(a, device, position, 1, fExclusive);
		}
		return ERRORCODE.UBI_E_NONE;
	}

	/// <summary>
	/// Releases every hold by calling ile until the count at offset 6 reaches zero. It then calls
	/// ilc until the count at offset 4 reaches zero, returning the first error either loop meets.
	/// </summary>
	internal unsafe static ERRORCODE ilf(RW_Semaphore* a, StorageDevice* device, int position, int fExclusive)
	{
		if (*(ushort*)((nint)a + 6) != 0)
		{
			while (true)
			{
				ERRORCODE eRRORCODE = ile(a, device, position, fExclusive);
				if (eRRORCODE != 0)
				{
					return eRRORCODE;
				}
				if (*(ushort*)((nint)a + 6) == 0)
				{
					break;
				}
			}
		}
		if (*(ushort*)((nint)a + 4) != 0)
		{
			ERRORCODE eRRORCODE;
			while (true)
			{
				eRRORCODE = ilc(a, device, position, 1, fExclusive);
				if (eRRORCODE != 0)
				{
					break;
				}
				if (*(ushort*)((nint)a + 4) == 0)
				{
					break;
				}
			}
			return eRRORCODE;
		}
		return ERRORCODE.UBI_E_NONE;
	}

	internal unsafe static RSoftGlowSettings* ili(RSoftGlowSettings* a, RSoftGlowSettings* rhs)
	{
		*(byte*)a = *(byte*)rhs;
		*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
		*(int*)((nint)a + 8) = *(int*)((nint)rhs + 8);
		*(float*)((nint)a + 12) = *(float*)((nint)rhs + 12);
		return a;
	}

	/// <summary>
	/// Assignment that skips the field copy when both pointers are the same; ili copies without
	/// that check.
	/// </summary>
	internal unsafe static RSoftGlowSettings* ilj(RSoftGlowSettings* a, RSoftGlowSettings* rhs)
	{
		if (rhs != a)
		{
			*(byte*)a = *(byte*)rhs;
			*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
			*(int*)((nint)a + 8) = *(int*)((nint)rhs + 8);
			*(float*)((nint)a + 12) = *(float*)((nint)rhs + 12);
		}
		return a;
	}

	/// <summary>
	/// Field-by-field equality with exact float comparison; a structure compared with itself is
	/// equal without reading it. ill returns the opposite.
	/// </summary>
	internal unsafe static byte ilk(RSoftGlowSettings* a, RSoftGlowSettings* rhs)
	{
		if (rhs != a)
		{
			if (*(byte*)a == *(byte*)rhs && (double)(*(float*)((nint)a + 4)) == (double)(*(float*)((nint)rhs + 4)) && *(int*)((nint)a + 8) == *(int*)((nint)rhs + 8) && (double)(*(float*)((nint)a + 12)) == (double)(*(float*)((nint)rhs + 12)))
			{
				return 1;
			}
			return 0;
		}
		return 1;
	}

	internal unsafe static byte ill(RSoftGlowSettings* a, RSoftGlowSettings* rhs)
	{
		if (rhs != a)
		{
			if (*(byte*)a == *(byte*)rhs && (double)(*(float*)((nint)a + 4)) == (double)(*(float*)((nint)rhs + 4)) && *(int*)((nint)a + 8) == *(int*)((nint)rhs + 8) && (double)(*(float*)((nint)a + 12)) == (double)(*(float*)((nint)rhs + 12)))
			{
				return 0;
			}
			return 1;
		}
		return 0;
	}

	internal unsafe static RSoftShadowSettings* iln(RSoftShadowSettings* a, RSoftShadowSettings* rhs)
	{
		*(byte*)a = *(byte*)rhs;
		*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
		*(float*)((nint)a + 8) = *(float*)((nint)rhs + 8);
		*(float*)((nint)a + 12) = *(float*)((nint)rhs + 12);
		*(int*)((nint)a + 16) = *(int*)((nint)rhs + 16);
		*(float*)((nint)a + 20) = *(float*)((nint)rhs + 20);
		return a;
	}

	internal unsafe static RSoftShadowSettings* ilo(RSoftShadowSettings* a, RSoftShadowSettings* rhs)
	{
		if (rhs != a)
		{
			*(byte*)a = *(byte*)rhs;
			*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
			*(float*)((nint)a + 8) = *(float*)((nint)rhs + 8);
			*(float*)((nint)a + 12) = *(float*)((nint)rhs + 12);
			*(int*)((nint)a + 16) = *(int*)((nint)rhs + 16);
			*(float*)((nint)a + 20) = *(float*)((nint)rhs + 20);
		}
		return a;
	}

	/// <summary>
	/// Same exact-equality test as ilk over the six shadow fields; ilq is its negation.
	/// </summary>
	internal unsafe static byte ilp(RSoftShadowSettings* a, RSoftShadowSettings* rhs)
	{
		if (rhs != a)
		{
			if (*(byte*)a == *(byte*)rhs && (double)(*(float*)((nint)a + 4)) == (double)(*(float*)((nint)rhs + 4)) && (double)(*(float*)((nint)a + 8)) == (double)(*(float*)((nint)rhs + 8)) && (double)(*(float*)((nint)a + 12)) == (double)(*(float*)((nint)rhs + 12)) && *(int*)((nint)a + 16) == *(int*)((nint)rhs + 16) && (double)(*(float*)((nint)a + 20)) == (double)(*(float*)((nint)rhs + 20)))
			{
				return 1;
			}
			return 0;
		}
		return 1;
	}

	internal unsafe static byte ilq(RSoftShadowSettings* a, RSoftShadowSettings* rhs)
	{
		if (rhs != a)
		{
			if (*(byte*)a == *(byte*)rhs && (double)(*(float*)((nint)a + 4)) == (double)(*(float*)((nint)rhs + 4)) && (double)(*(float*)((nint)a + 8)) == (double)(*(float*)((nint)rhs + 8)) && (double)(*(float*)((nint)a + 12)) == (double)(*(float*)((nint)rhs + 12)) && *(int*)((nint)a + 16) == *(int*)((nint)rhs + 16) && (double)(*(float*)((nint)a + 20)) == (double)(*(float*)((nint)rhs + 20)))
			{
				return 0;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Stores pi as a float in ctp, computed the same way as cqb.
	/// </summary>
	internal static void ilr()
	{
		ctp = (float)(Math.Asin(1.0) * 2.0);
	}

	/// <summary>
	/// Default settings: switched off, with a float of 0.1 at offset 4.
	/// </summary>
	internal unsafe static RSoftVignetteSettings* ils(RSoftVignetteSettings* a)
	{
		*(sbyte*)a = 0;
		*(float*)((nint)a + 4) = 0.1f;
		return a;
	}

	internal unsafe static RSoftVignetteSettings* ils(RSoftVignetteSettings* a, RSoftVignetteSettings* rhs)
	{
		*(byte*)a = *(byte*)rhs;
		*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
		return a;
	}

	/// <summary>
	/// Sets only the on/off byte from the argument; the float at offset 4 still gets the default
	/// 0.1.
	/// </summary>
	internal unsafe static RSoftVignetteSettings* ils(RSoftVignetteSettings* a, byte vignetteOn)
	{
		*(byte*)a = vignetteOn;
		*(float*)((nint)a + 4) = 0.1f;
		return a;
	}

	/// <summary>
	/// Assignment with the same self-assignment check as ilj and ilo.
	/// </summary>
	internal unsafe static RSoftVignetteSettings* ilt(RSoftVignetteSettings* a, RSoftVignetteSettings* rhs)
	{
		if (rhs != a)
		{
			*(byte*)a = *(byte*)rhs;
			*(float*)((nint)a + 4) = *(float*)((nint)rhs + 4);
		}
		return a;
	}
}
