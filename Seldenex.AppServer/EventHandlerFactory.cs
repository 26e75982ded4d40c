namespace Seldenex.AppServer {
	using System;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Collections;

	/// <summary>
	/// Creates and caches event handler objects of emitted types.
	/// </summary>
	public class EventHandlerFactory {

		#region Private variables
	
		private EventHandlerTypeEmitter emitter;
		private string helperName;
		private Hashtable eventHandlers = new Hashtable();

		#endregion

		#region Constructor

		public EventHandlerFactory(string Name)  {
			helperName = Name;
			this.emitter = new EventHandlerTypeEmitter(Name);
		}

		#endregion

		#region Public methods

		public object GetEventHandler(EventInfo Info) {
			string typeFullName = this.helperName + Info.Name;
			object eventHandler = this.eventHandlers[typeFullName];
			if (eventHandler == null) {
				Type helperType = this.emitter.GetEventHandlerType(Info);
				ConstructorInfo constructor = helperType.GetConstructor(new Type[] {typeof(string)});
				object[] parameters = new object[1];
				parameters[0] = Info.EventHandlerType.FullName;
                eventHandler = constructor.Invoke(parameters);
				eventHandlers.Add(typeFullName, eventHandler);
			}
			return eventHandler;
		}

		#region AttachEventHandlers

		/// <summary>
		/// This method attaches handlers to all public
		/// event defined in the specified object or by
		/// a subset of those event's subscription target
		/// type. Usually used to discover and handle
		/// events from remote objects (outside the current
		/// application domain).
		/// </summary>
		/// <param name="o"></param>
		/// <param name="SubscriptionTypeFilter">A string
		/// to indicate a filter by which to inspect the subscription
		/// target type. This allows the event publisher
		/// to seperate internal known events from all of the
		/// events exposed.
		/// For example, if your internal type declares
		/// several events which you do not wish to
		/// trap here, your method call might look like:
		/// 
		/// AttachEventHandlers(o, "MyApp.Object.ExposedEvent");
		/// 
		/// This will attach only those events
		/// to the handlers in the defined method.</param>
		/// <param name="d">A delegate that is attached to the CommonEvent of each emitted handler</param>
		/// <returns>void</returns>
		public void AttachEventHandlers(Object o, 
					string SubscriptionTypeFilter,
					Delegate d) {

			// Get a type reference
			Type t = o.GetType();

			// Create new instance of our event handler factory.
            EventHandlerFactory f = new EventHandlerFactory("EventHandlerTest");
		
			// Inspect the passed in object and wire up
			// the passed in event handlers
			EventInfo[] eventInfo = t.GetEvents();

			foreach(EventInfo ei in eventInfo) {

				// If this event isn't decorated to be handled
				// by clients, skip it.
				object[] attributes = ei.GetCustomAttributes(typeof(PublishedEventAttribute), true);
				if(attributes == null || attributes.Length == 0)
					continue;
		  
				// Use the event type full name as a filter.
				if(SubscriptionTypeFilter != null && !ei.EventHandlerType.FullName.StartsWith(SubscriptionTypeFilter))
					continue;

				// Get the emitted event handler
				object eh = f.GetEventHandler(ei);

				// Get the delegate
				Delegate handler = Delegate.CreateDelegate(ei.EventHandlerType, eh, "CustomEventHandler");

				// Handle event "normally", driven from remote object
				ei.AddEventHandler(o, handler);

				// We can also use Reflection to get the event
				// handler again and attach another let's say
				// a remote method to the CommonEvent.
				EventInfo ei1 = eh.GetType().GetEvent("CommonEvent");
				ei1.AddEventHandler(eh, d);
			}
		}

		#endregion

		#endregion

	}
}
