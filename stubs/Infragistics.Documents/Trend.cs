// Stand-in for the Infragistics document model: what the trend report's PDF export sets (a table's fixed size, a cell's height and images; the renderer keeps to its own layout).
using System.Collections.Generic;
using Infragistics.Documents.Graphics;

namespace Infragistics.Documents.Report
{
    public class FixedWidth
    {
        public FixedWidth(float value)
        {
            Value = value;
        }

        public float Value { get; private set; }
    }
}

namespace Infragistics.Documents.Report.Table
{
    public partial interface ITableCell
    {
        FixedHeight Height { get; set; }
        void AddImage(Image image);
    }

    public partial interface ITable
    {
        FixedWidth Width { get; set; }
        FixedHeight Height { get; set; }
    }

    internal partial class TableCell
    {
        public readonly List<Image> Images = new List<Image>();

        public FixedHeight Height { get; set; }

        public void AddImage(Image image)
        {
            Images.Add(image);
        }
    }

    internal partial class TableElement
    {
        public FixedWidth Width { get; set; }
        public FixedHeight Height { get; set; }
    }
}

// Namespaces that the trend report's export without a page imports and from which it uses nothing.
namespace Infragistics.Documents.Report.ChartExtended { internal static class NamespaceAnchor { } }
namespace Infragistics.Documents.Report.PageBuiltinField { internal static class NamespaceAnchor { } }
namespace Infragistics.Documents.Report.Section { internal static class NamespaceAnchor { } }
