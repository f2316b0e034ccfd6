/*
 * Counting semaphore built on Monitor: tickets counts the free permits. Acquire waits under
 * objLock until a permit is free and takes it. Release gives one back, never above maxTickets, and
 * wakes all waiters so each one checks the count again. The constructors with no argument or one
 * argument create a semaphore with maxTickets 1.
 */
using System;
using System.Threading;
namespace LANRIVEX
{

	/// <summary>
	/// Summary description for Semaphore.
	/// </summary>
	public class Semaphore
	{

		private object objLock;
		/// <summary>
		/// Free permits; Acquire never takes it below 0.
		/// </summary>
		private int tickets = 1;

		/// <summary>
		/// Set while a thread is inside Acquire and cleared once it takes a ticket; ThreadIsWaiting
		/// reads it without the lock.
		/// </summary>
		private bool threadIsWaiting = false;
		private int maxTickets = 1;

		/// <summary>
		/// Constructor for Semaphore
		/// </summary>
		/// <param name="initTickets">Number of tickets to start with</param>
		/// <param name="maxTickets">maximum number of tickets </param>
		public Semaphore(int initTickets, int maxTickets)
		{
			if(initTickets < 0)
				throw new System.ArgumentException("Semaphore initTickets have to be >= 0");
			if(maxTickets < 1)
				throw new System.ArgumentException("Semaphore maxTickets have to be >= 1");
			tickets = initTickets;
			this.maxTickets = maxTickets;
			objLock = new Object();
		}

		/// <summary>
		/// Constructor for Semaphore
		/// maximum tickets = 1
		/// </summary>
		/// <param name="initTickets">Number of tickets to start with</param>
		public Semaphore(int initTickets) : this(initTickets, 1)
		{
		}

		//Default konstruktor
		public Semaphore() : this(1)
		{
		}



		public void Acquire()
		{
			lock(objLock)
			{
				threadIsWaiting = true;
				// The loop covers waking up to find that another thread woken by PulseAll already
				// took the ticket.
				while(tickets == 0)
				{
					Monitor.Wait(objLock);
				}
				tickets--;
				threadIsWaiting = false;
			}
		}


		public bool Acquire(int millis)
		{
			lock(objLock)
			{
				threadIsWaiting = true;
				// TickCount is in milliseconds, so deadline is an absolute tick; Timeout.Infinite
				// (-1) waits without a limit.
				int deadline = Environment.TickCount + millis;
				while(tickets == 0)
				{
					int remaining = millis == Timeout.Infinite ? Timeout.Infinite : deadline - Environment.TickCount;
					if(remaining < 0 && millis != Timeout.Infinite)
						return false;
					// A timed-out wait still succeeds if a ticket turned up in the meantime;
					// otherwise false is returned.
					if(!Monitor.Wait(objLock, remaining) && tickets == 0)
						return false;
				}
				tickets--;
				threadIsWaiting = false;
			}
			return true;
		}


		public void Release()
		{
			lock(objLock)
			{
				// Extra releases are absorbed: with maxTickets 1, two Release calls leave tickets
				// at 1.
				tickets = Math.Min(tickets + 1, maxTickets);
				try
				{
					Monitor.PulseAll(objLock);
				}
				catch (Exception)
				{
				}
			}
		}


		public bool ThreadIsWaiting()
		{
			return this.threadIsWaiting;
		}
	}

}
