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
        /// Static, so every factory instance shares this one cache.
        /// </summary>
        static Hashtable eventHandlers = new Hashtable();
        public static void ClearHandlers()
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
                object[] args = new object[1] { (object)Info };
                oEvent = ctor.Invoke(args);

                eventHandlers.Add(name, oEvent);
            }

            return oEvent;
        }
	}
}
