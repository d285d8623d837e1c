/*
 * Sends each listed PDF to the printer through lp, shifted and scaled to line up with pre-printed
 * paper. For each file, every page is drawn as an image onto a new page of the same size, moved by
 * the offset and enlarged by the size offset. The result goes to a temporary file, which is
 * deleted once lp returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LanviLor
{
	/// <summary>
	/// Prints PDF files on pre-printed paper: each page moved by the offset and grown by the size offset (in points),
	/// then handed to the printer with lp.
	/// </summary>
	public class Render
	{
		private readonly List<string> _files;
		private readonly PointF _offset;
		private readonly SizeF _sizeOffset;

		public Render(List<string> files, PointF offset, SizeF sizeOffset)
		{
			_files = files;
			_offset = offset;
			_sizeOffset = sizeOffset;
		}

		public void PrintPdf()
		{
			foreach (string file in _files)
			{
				PdfDocument document = new PdfDocument();
				using (XPdfForm form = XPdfForm.FromFile(file))
				{
					for (int i = 0; i < form.PageCount; i++)
					{
						// Selecting the page here decides which page of the source the DrawImage
						// call below draws.
						form.PageIndex = i;
						PdfPage page = document.AddPage();
						page.Width = XUnit.FromPoint(form.PointWidth);
						page.Height = XUnit.FromPoint(form.PointHeight);
						using XGraphics gfx = XGraphics.FromPdfPage(page);
						// For example, a 612x792 page with offset (10,5) and size offset (4,-2) is
						// drawn at (10,5) as 616x790.
						gfx.DrawImage(form, _offset.X, _offset.Y, form.PointWidth + _sizeOffset.Width, form.PointHeight + _sizeOffset.Height);
					}
				}
				string moved = Path.GetTempFileName();
				document.Save(moved);
				try
				{
					Lp(moved);
				}
				finally
				{
					// The temporary file is removed even when lp throws; that exception ends the
					// loop, so later files are not printed.
					File.Delete(moved);
				}
			}
		}

		private static void Lp(string file)
		{
			ProcessStartInfo start = new ProcessStartInfo("lp") { RedirectStandardError = true };
			start.ArgumentList.Add(file);
			using Process lp = Process.Start(start);
			// Reading standard error to the end before waiting keeps lp from blocking on a full
			// pipe.
			string error = lp.StandardError.ReadToEnd();
			lp.WaitForExit();
			if (lp.ExitCode != 0)
				throw new Exception("lp failed (exit code " + lp.ExitCode + "): " + error);
		}
	}
}
