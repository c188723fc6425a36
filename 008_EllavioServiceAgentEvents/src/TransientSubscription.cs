/*
 * Registers and removes COM+ transient subscriptions in the admin catalog, so a live object
 * receives calls made on an event class. Remove deletes by name; the shorter Add registers per
 * implemented interface.
 */
using System;
using System.EnterpriseServices;
using Ellavio.Common;
using NetComAdmin;

namespace Ellavio.ServiceAgent.Events
{
	public class TransientSubscription
	{
		public static void Add(string subscriptionName, Type eventClass, object subscriber)
		{
			Type[] sinkList = eventClass.GetInterfaces();

			foreach( Type sinkInterface in sinkList )
			{
				// A subscriber implementing none of the interfaces gets no subscription; one
				// implementing several gets several under the same name.
				if(sinkInterface.IsInstanceOfType(subscriber))
					Add(subscriptionName,eventClass,subscriber,sinkInterface);
			}
		}

		public static void Add(string subscriptionName, Type eventClass, object subscriber, Type sinkInterface)
		{
			// get the type of object
			Type subscriberType = subscriber.GetType();

			// get the admin object for this event class
			ICOMAdminCatalog cat = new COMAdminCatalogClass();
			ICatalogCollection subscriptions = (ICatalogCollection)cat.GetCollection("TransientSubscriptions");
			ICatalogObject subscription = null;

			// create the new query subscription
			subscription = (ICatalogObject)subscriptions.Add();

			// populate the object
			subscription.set_Value("Name",subscriptionName);
			// A transient subscription stores the live subscriber object rather than a class ID.
			subscription.set_Value("SubscriberInterface",subscriber);
			// Guid.ToString() gives no braces, so they are added for the catalog's string form.
			string strClsid = "{" + eventClass.GUID.ToString() + "}";
			subscription.set_Value("EventCLSID",strClsid);
			string strIid = "{" + sinkInterface.GUID.ToString() + "}";
			subscription.set_Value("InterfaceID",strIid);
			subscription.set_Value("MethodName","");
			subscription.set_Value("FilterCriteria","");
			subscription.set_Value("PublisherID","");

			// add the newly created subscription
			subscriptions.SaveChanges();
		}

		public static void Remove(string subscriptionName)
		{
			// get the admin object for this event class
			ICOMAdminCatalog cat = new COMAdminCatalogClass();
			ICatalogCollection subscriptions = (ICatalogCollection)cat.GetCollection("TransientSubscriptions");
			// Populate loads the existing entries; without it the loop would see none.
			subscriptions.Populate();
			ICatalogObject subscription = null;

			// remove the subscription
			int count = subscriptions.Count;
			for(int i=0;i<count;i++)
			{
				subscription = (ICatalogObject)subscriptions[i];
				if(subscription.Name.ToString()==subscriptionName)
				{
					// Only the first match is removed; breaking stops the loop from reading
					// indices shifted by the removal.
					subscriptions.Remove(i);
					subscriptions.SaveChanges();
					break;
				}
			}
		}

	}
}
