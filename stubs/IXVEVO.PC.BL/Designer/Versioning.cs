// Stand-in for the server's version control of tests and monitor profiles: check-out, check-in (keeping it out or not) and undo, on the in-memory test plan (property "VcUserName"), designs and profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.Versions
{
    public enum CheckOutStatus
    {
        Success,
        AlreadyCheckedOut,
        NotVersioned,
        EntityNotFound
    }

    public enum CheckInStatus
    {
        Success,
        NotCheckedOut,
        CheckedOutByOtherUser,
        EntityNotFound
    }

    public partial class CheckOutResult
    {
        public CheckOutStatus Status { get; set; }
    }

    public partial class CheckInResult
    {
        public CheckInStatus Status { get; set; }
    }

    public partial class CheckInKeepOutResult
    {
        public CheckInResult CheckInResult { get; set; }
        public CheckOutResult CheckOutResult { get; set; }
    }

    /// <summary>An entity kept under version control.</summary>
    public partial interface IVersionedEntityBL
    {
        CheckOutResult CheckOut(int id, string comments, int? version);
        CheckInResult CheckIn(int id, string comments);
        CheckInKeepOutResult CheckInKeepOut(int id, string comments);
        void UndoCheckOut(int id);
    }

    /// <summary>Who holds an entity: null when it is checked in; the status a check-out or check-in meets.</summary>
    internal static class Versioning
    {
        internal static string Me
        {
            get { return AppContext.Current.UserName; }
        }

        internal static CheckOutStatus CanCheckOut(string holder)
        {
            return holder == null ? CheckOutStatus.Success : CheckOutStatus.AlreadyCheckedOut;
        }

        internal static CheckInStatus CanCheckIn(string holder)
        {
            if (holder == null)
                return CheckInStatus.NotCheckedOut;
            return string.Equals(holder, Me, StringComparison.OrdinalIgnoreCase) ? CheckInStatus.Success : CheckInStatus.CheckedOutByOtherUser;
        }

        internal static CheckInKeepOutResult KeepOut(IVersionedEntityBL bl, int id, string comments)
        {
            var checkIn = bl.CheckIn(id, comments);
            return new CheckInKeepOutResult
            {
                CheckInResult = checkIn,
                CheckOutResult = checkIn.Status == CheckInStatus.Success ? bl.CheckOut(id, comments, null) : new CheckOutResult { Status = CheckOutStatus.NotVersioned }
            };
        }
    }
}

namespace IXVEVO.PC.BL.Tests
{
    public partial interface ITestBL : IVersionedEntityBL
    {
    }

    /// <summary>A test is checked out while its test-plan entry names the user who holds it; its open design follows.</summary>
    public partial class TestBL
    {
        public CheckOutResult CheckOut(int id, string comments, int? version)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
                if (entry == null)
                    return new CheckOutResult { Status = CheckOutStatus.EntityNotFound };
                var status = Versioning.CanCheckOut(Holder(entry));
                if (status == CheckOutStatus.Success)
                    SetHolder(entry, Versioning.Me);
                return new CheckOutResult { Status = status };
            }
        }

        public CheckInResult CheckIn(int id, string comments)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
                if (entry == null)
                    return new CheckInResult { Status = CheckInStatus.EntityNotFound };
                var status = Versioning.CanCheckIn(Holder(entry));
                if (status == CheckInStatus.Success)
                {
                    SetHolder(entry, null);
                    Web.LoadTest.LoadTestStore.CheckIn(id);
                    // The checked-in version joins the test's history; the next check-out works on the one after it.
                    int version;
                    int.TryParse(DialogsData.Property(entry, "Version"), out version);
                    DialogsData.SetProperty(entry, "Version", Math.Max(version, 1) + 1);
                    DialogsData.SetProperty(entry, "VcCheckedInBy", Versioning.Me);
                }
                return new CheckInResult { Status = status };
            }
        }

        public CheckInKeepOutResult CheckInKeepOut(int id, string comments)
        {
            return Versioning.KeepOut(this, id, comments);
        }

        /// <summary>Gives the test back unchanged: its design goes back to the last checked-in one.</summary>
        public void UndoCheckOut(int id)
        {
            lock (StandInData.Sync)
            {
                var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == id && !e.IsFolder);
                if (entry == null || Versioning.CanCheckIn(Holder(entry)) != CheckInStatus.Success)
                    throw new InvalidOperationException(string.Format("Test {0} is not checked out by {1}.", id, Versioning.Me));
                Web.LoadTest.LoadTestStore.UndoCheckOut(id);
                SetHolder(entry, null);
            }
        }

        private static string Holder(TreeEntry entry)
        {
            object user = null;
            if (entry.Properties != null)
                entry.Properties.TryGetValue("VcUserName", out user);
            return user as string;
        }

        private static void SetHolder(TreeEntry entry, string user)
        {
            if (entry.Properties == null)
                entry.Properties = new Dictionary<string, object>();
            if (user == null)
                entry.Properties.Remove("VcUserName");
            else
                entry.Properties["VcUserName"] = user;
            var design = Web.LoadTest.LoadTestStore.Open(entry.Id);
            if (design != null)
                ApplyHolder(design);
        }

        /// <summary>The design's version control state as the test plan has it (a design under no version control stays so).</summary>
        internal static void ApplyHolder(Web.LoadTest.DesignLoadTest design)
        {
            var entry = TestPlanData.Entries.FirstOrDefault(e => e.Id == design.LoadTestID && !e.IsFolder);
            if (entry == null)
                return;
            var user = Holder(entry);
            design.LT.VcUserName = user;
            if (design.LT.VcStatus != null)
                design.LT.VcStatus = user == null ? "Checked_In" : "Checked_Out";
        }
    }
}

namespace IXVEVO.PC.BL.Resources
{
    public partial interface IResourceBL : IVersionedEntityBL
    {
    }

    /// <summary>A monitor profile's check-in keeps its monitors as a new version.</summary>
    public partial class ResourceBL
    {
        public CheckOutResult CheckOut(int id, string comments, int? version)
        {
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Data.Profiles.FirstOrDefault(p => p.ID == id);
                if (record == null)
                    return new CheckOutResult { Status = CheckOutStatus.EntityNotFound };
                var status = Versioning.CanCheckOut(record.VcStatus == "Checked_Out" ? record.VcCheckedOutBy ?? "" : null);
                if (status == CheckOutStatus.Success)
                {
                    record.VcStatus = "Checked_Out";
                    record.VcCheckedOutBy = Versioning.Me;
                    record.VerStamp++;
                }
                return new CheckOutResult { Status = status };
            }
        }

        public CheckInResult CheckIn(int id, string comments)
        {
            lock (StandInData.Sync)
            {
                var record = MonitorsData.Data.Profiles.FirstOrDefault(p => p.ID == id);
                if (record == null)
                    return new CheckInResult { Status = CheckInStatus.EntityNotFound };
                var status = Versioning.CanCheckIn(record.VcStatus == "Checked_Out" ? record.VcCheckedOutBy ?? "" : null);
                if (status == CheckInStatus.Success)
                {
                    if (record.Versions == null)
                        record.Versions = new List<MonitorProfileVersion>();
                    record.Versions.Add(new MonitorProfileVersion { Number = record.Versions.Count + 1, Monitors = MonitorsData.Copy(record.Monitors.ToList()) });
                    record.VcStatus = "Checked_In";
                    record.VcCheckedOutBy = null;
                    record.VcComments = comments;
                    record.VerStamp++;
                }
                return new CheckInResult { Status = status };
            }
        }

        public CheckInKeepOutResult CheckInKeepOut(int id, string comments)
        {
            return Versioning.KeepOut(this, id, comments);
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    public partial class MonitorProfile
    {
        /// <summary>The comments of the last check-in.</summary>
        public string VcComments { get; set; }
    }
}
