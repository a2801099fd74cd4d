// Stand-in for the server's test lab as the designer's import of network locations reads it: the session presenter is the test lab's presenter too, and a test's locations are those its design keeps.
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Model.Api;

namespace IXVEVO.PC.Web.Presentation.Api
{
	public partial interface ITestSetPresenter
	{
		/// <summary>Loads the tests of the test set, whose locations GetTestLocations then reads.</summary>
		void GetTestsBlob(int testSetId);
		/// <summary>The locations that the design of the test instance's test keeps (an instance of the loaded test set only).</summary>
		IList<VirtualLocation> GetTestLocations(int testInstanceId);
		/// <summary>The test set's tests whose designs keep at least one location.</summary>
		IEnumerable<ITestInstance> GetTestsWithVirtualLocations(int testSetId);
	}
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
	/// <summary>The session presenter answers as the test lab's presenter as well.</summary>
	public partial class Presenter : TestSetPresenter
	{
	}

	public partial class TestSetPresenter
	{
		/// <summary>The loaded test set's instances: instance id to test id.</summary>
		private Dictionary<int, int> _testsBlob = new Dictionary<int, int>();

		public void GetTestsBlob(int testSetId)
		{
			lock (StandInData.Sync)
				_testsBlob = DialogsData.Data.Instances.Where(i => i.TestSetId == testSetId).ToDictionary(i => i.Id, i => i.TestId);
		}

		public IList<VirtualLocation> GetTestLocations(int testInstanceId)
		{
			int testId;
			return _testsBlob.TryGetValue(testInstanceId, out testId) ? KeptLocations(testId) : new List<VirtualLocation>();
		}

		public IEnumerable<ITestInstance> GetTestsWithVirtualLocations(int testSetId)
		{
			lock (StandInData.Sync)
				return DialogsData.Data.Instances.Where(i => i.TestSetId == testSetId).ToList()
					.Where(i => KeptLocations(i.TestId).Count > 0)
					.Select(i => (ITestInstance)new Web.Model.Impl.TestInstance { Id = i.Id, TestId = i.TestId, TestSetId = i.TestSetId, Responsible = i.Responsible }).ToList();
		}

		private static IList<VirtualLocation> KeptLocations(int testId)
		{
			var design = LoadTestStore.Kept(testId);
			return design == null ? new List<VirtualLocation>() : design.LocationManager.StoredLocations();
		}
	}
}

namespace IXVEVO.PC.Web.LoadTest
{
	public static partial class LoadTestStore
	{
		/// <summary>The test's open design, else its last saved one, else null.</summary>
		internal static DesignLoadTest Kept(int loadTestId)
		{
			lock (StandInData.Sync)
			{
				DesignLoadTest saved;
				return Open(loadTestId) ?? (_saved.TryGetValue(loadTestId, out saved) ? saved : null);
			}
		}
	}

	public partial class LocationManager
	{
		/// <summary>Copies of the locations that the last Store kept.</summary>
		internal IList<VirtualLocation> StoredLocations()
		{
			return _stored.Select(l => l.Copy()).ToList();
		}
	}
}
