/*
 * Event-handler delegate in the standard sender-plus-arguments shape, carrying a
 * ServiceStatusEventArgs.
 */
namespace GARMENIA.CommonLibrary.Services
{
    public delegate void ServiceStatusChange(object sender, ServiceStatusEventArgs e);
}
