using System;
using System.Collections;
using System.Reflection;

namespace Performer
{
	public class EventHandlerFactory
	{
        private EventHandlerTypeEmitter emitter;
        private string helperName;
        public EventHandlerFactory(string Name)
        {
            helperName = Name;
            emitter = new EventHandlerTypeEmitter(Name);
        }

        /// <summary>
        /// One cache a factory, so each performer has handlers of its own: a shared handler would
        /// raise every performer's events of that type for an event on any one object.
        /// </summary>
        Hashtable eventHandlers = new Hashtable();
        public void ClearHandlers()
        {
            foreach (object o in eventHandlers)
            {
            }
        }

        public object GetEventHandler(EventInfo Info)
        {
            // Cache key is helper name plus event name, e.g. "grid" and "Click" give "gridClick".
            string name = helperName + Info.Name;
            object oEvent = eventHandlers[name];
            if (oEvent == null)
            {
                Type tEvent = emitter.GetEventHandlerType(Info);
                // The emitted type needs a public constructor taking one EventInfo.
                ConstructorInfo ctor = tEvent.GetConstructor(
                    new Type[1] { typeof(EventInfo) }
                );
                object[] args = new object[1] { Info };
                oEvent = ctor.Invoke(args);

                eventHandlers.Add(name, oEvent);
            }

            return oEvent;
        }
	}
}
