// Stand-in for the Telerik scheduler's web-service binding types (what the view asks for, and the appointments and resources a service returns), written from the site's timeslot service.
using System;
using System.Collections.Generic;

namespace Telerik.Web.UI
{
    /// <summary>The period that the scheduler shows and asks a service to fill.</summary>
    public partial class SchedulerInfo
    {
        public DateTime ViewStart { get; set; }
        public DateTime ViewEnd { get; set; }
    }

    /// <summary>One appointment as a scheduler service returns it; Attributes are passed on to the client as they are.</summary>
    public partial class AppointmentData
    {
        public AppointmentData()
        {
            Attributes = new Dictionary<string, string>();
        }

        public object ID { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public Dictionary<string, string> Attributes { get; set; }
    }

    /// <summary>A resource (room, person...) that appointments can be grouped by.</summary>
    public partial class ResourceData
    {
        public object Key { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }
}
