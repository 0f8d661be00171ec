// Stands in for Android.Graphics.Pdf.PdfDocument: pages drawn on canvases (nothing is rendered) and written as
// a minimal PDF with that many blank pages of the given sizes.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Android.Graphics.Pdf
{
    public class PdfDocument : Java.Lang.Object
    {
        private readonly List<PageInfo> pages = new List<PageInfo>();

        public Page StartPage(PageInfo pageInfo) => new Page(pageInfo);

        public void FinishPage(Page page) => pages.Add(page.Info);

        public void WriteTo(Stream output)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>" };
            var kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
                kids.Append(3 + i).Append(" 0 R ");
            objects.Add($"<< /Type /Pages /Kids [{kids}] /Count {pages.Count} >>");
            foreach (var p in pages)
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {p.PageWidth} {p.PageHeight}] >>");
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets)
                pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            output.Write(bytes, 0, bytes.Length);
        }

        public void Close()
        {
        }

        public class Page : Java.Lang.Object
        {
            internal Page(PageInfo info)
            {
                Info = info;
                Canvas = new Canvas(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
            }

            public PageInfo Info { get; }

            public Canvas Canvas { get; }
        }

        public class PageInfo : Java.Lang.Object
        {
            public int PageWidth { get; private set; }
            public int PageHeight { get; private set; }
            public int PageNumber { get; private set; }

            public class Builder : Java.Lang.Object
            {
                private readonly PageInfo info = new PageInfo();

                public Builder(int pageWidth, int pageHeight, int pageNumber)
                {
                    info.PageWidth = pageWidth;
                    info.PageHeight = pageHeight;
                    info.PageNumber = pageNumber;
                }

                public PageInfo Create() => info;
            }
        }
    }
}
