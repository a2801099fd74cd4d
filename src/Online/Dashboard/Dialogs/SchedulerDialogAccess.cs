// The scheduler dialog builds apart (SchedulerDialog.csproj) and reads the site's Properties.Resources.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IXVEVO.PC.Web.UI.UserSite.OnlineScheduler")]
