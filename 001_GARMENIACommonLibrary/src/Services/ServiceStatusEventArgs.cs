/*
 * Event data that carries a service's new status to event handlers.
 */
using System;

namespace GARMENIA.CommonLibrary.Services
{
  public class ServiceStatusEventArgs : EventArgs
  {
    public ServiceStatus Status { get; set; }
  }
}
