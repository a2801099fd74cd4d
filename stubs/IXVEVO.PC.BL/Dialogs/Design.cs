// Stand-in for the server presentation layer's test designer: the designed test's Vuser count, and the validation issues it reports.
using System;
using System.ComponentModel;
using System.Linq;
using IXVEVO.PC.BL.StandIn;

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Api
{
    public partial interface IToolbarPresenter
    {
        /// <summary>The Vusers of the designed test.</summary>
        int GetVUsersNumber();
    }
}

namespace IXVEVO.PC.LT.Design.Presentation.Workload.Impl
{
    public partial class Presenter
    {
        public Presenter()
        {
        }

        public Presenter(int loadTestId)
        {
            LoadTestId = loadTestId;
        }

        public Api.IToolbarPresenter GetToolbarPresenter()
        {
            return new ToolbarPresenter(LoadTestId);
        }
    }

    internal partial class ToolbarPresenter : Api.IToolbarPresenter
    {
        private readonly int _loadTestId;

        public ToolbarPresenter(int loadTestId)
        {
            _loadTestId = loadTestId;
        }

        public int GetVUsersNumber()
        {
            var test = DialogsData.LoadTest(_loadTestId);
            lock (StandInData.Sync)
                return test.Vusers;
        }
    }
}

namespace IXVEVO.PC.Web.Model.ViewModel.Common
{
    public enum InvalidityLevel
    {
        [Description("Error")]
        Error,
        [Description("Warning")]
        Warning,
        [Description("Information")]
        Info
    }

    /// <summary>A validation issue of a designed test.</summary>
    public partial class Invalidity
    {
        public InvalidityLevel Level { get; set; }
        public string Reason { get; set; }
    }
}

namespace IXVEVO.PC.Platform.Common
{
    public static partial class AttributeHelper
    {
        /// <summary>The attribute of type T on the enum value's field, or null.</summary>
        public static T GetCustomAttribute<T>(Enum value) where T : Attribute
        {
            var field = value.GetType().GetField(value.ToString());
            return field == null ? null : field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }
    }
}
