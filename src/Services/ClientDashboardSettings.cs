using System.Web.Script.Serialization;

namespace Services
{
    /// <summary>
    /// Client Dashboard settings
    /// </summary>
    public class ClientDashboardSettings
    {
        /// <summary>
        /// error message in case launch fails
        /// </summary>
        public string Message { get; set;}

        /// <summary>
        /// Pc Run iD
        /// </summary>
        public int PcRunId { get; set;}

        /// <summary>
        /// Run Name
        /// </summary>
        public string RunName{ get; set; }

        /// <summary>
        /// indicates if failed or not
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// indicates online status
        /// </summary>
        public bool Online { get; set;}

        /// <summary>
        /// Test Id
        /// </summary>
        public int TestId { get; set;}

        /// <summary>
        /// Topology Id
        /// </summary>
        public int TopologyId { get; set;}
    }
}
