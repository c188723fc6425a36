/*
 * Recycles RequestInfo objects so that each call need not allocate one. Ten instances are queued
 * at start. Lease takes one from the queue, or creates a new one when the queue is empty, then
 * clears it and stamps it with a fresh number and the user id. Return marks an instance finished
 * and queues it again. lock(this) guards the shared counter and collections.
 */
using System.Collections;

namespace Ellavio.SOA.ServiceAgent
{
	public class RequestInfoPool
	{
		private ArrayList requests;
		private Queue availableRequests;
		private int nextRequestNumber;
		private const int MAXINITIALREQUESTS = 10;

		public RequestInfoPool()
		{
			requests = new ArrayList();

			availableRequests = new Queue();
			
			RequestInfo request;

			for(int i = 0; i < MAXINITIALREQUESTS; i++)
			{
				request = new RequestInfo();
				request.RequestNumber = i;
				availableRequests.Enqueue(request);
			}
			// Numbers handed out by Lease start just past the initial ones.
			nextRequestNumber = MAXINITIALREQUESTS;
		}

		public RequestInfo Lease(int userid)
		{
			RequestInfo info = null;
			int requestNumber = -1;

			lock(this)
			{
				// Numbers increase on every lease, whichever object is reused: the first lease
				// gets 10 and the next gets 11.
				requestNumber = nextRequestNumber++;

				if(availableRequests.Count > 0)
					info = (RequestInfo) availableRequests.Dequeue();
			}

			// An instance created here goes into requests, and it joins the available queue only
			// when it is returned.
			if(info == null)
			{
				info = new RequestInfo();
				lock(this)
				{
					requests.Add(info);
				}
			}

			// Clear runs outside the lock because, once dequeued or created, the instance belongs
			// only to this caller.
			info.Clear();
			info.RequestNumber = requestNumber;
			info.CallingUserId = userid;

			return info;
		}

		public void Return(RequestInfo request)
		{
			lock(this)
			{
				// A null argument is ignored.
				if(request != null)
				{
					request.RequestNumber = -1;
					request.Finished = true;
					availableRequests.Enqueue(request);
				}
			}
		}
	}
}
