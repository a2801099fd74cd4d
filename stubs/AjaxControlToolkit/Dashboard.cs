// Stand-in for the AJAX Control Toolkit's watermark extender: the hint text only shows in the browser, so it renders nothing.
namespace AjaxControlToolkit
{
    public partial class TextBoxWatermarkExtender : ExtenderControlBase
    {
        public string WatermarkText { get; set; }
        public string WatermarkCssClass { get; set; }
    }
}
