/*
 * Subscribes a handler by event name through reflection so that it runs only on the first raise.
 */
using System;
using System.Reflection;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class EventUtils
  {
    public static void EventOnce(object eventObject, string eventMember, EventHandler handler)
    {
      EventInfo _eventInfo = eventObject.GetType().GetEvent(eventMember);
      EventHandler _tempEventHandler = null;
      // The variable is set to null first so the lambda can capture its own delegate and
      // unsubscribe it; handler always receives a null sender and new EventArgs.
      _tempEventHandler = (sender, e) =>
        {
          handler(null, new EventArgs());
          _eventInfo.RemoveEventHandler(eventObject, _tempEventHandler);
        };
      _eventInfo.AddEventHandler(eventObject, _tempEventHandler);
    }
  }
}
