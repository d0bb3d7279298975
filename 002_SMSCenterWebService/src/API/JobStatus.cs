
/*
 * Holds a job's status ID and description, a report message ID and two integer permission
 * statuses.
 */
namespace SMSCenterWebService.API
{
    public class JobStatus
    {
        public int JobStatusId { get; set; }
        public string JobStatusDescription { get; set; }
        public int ReportMessageId { get; set; }
        public int PermissionStatus { get; set; }
        public int KVKKPermissionStatus { get; set; }
    }
}
