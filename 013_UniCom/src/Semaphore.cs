/*
 * Counting semaphore built on Monitor: Acquire takes a ticket and blocks while none is left, and
 * Release returns a ticket and wakes the waiters. Release never raises the count above maxTickets,
 * so releases beyond the cap are dropped. The default constructor gives one ticket with a cap of
 * one, which behaves as a plain lock.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UniCom.Datagram;


namespace UniCom
{
	/// <summary>
	/// Zusammenfassung für Semaphore.
	/// </summary>
	internal class Semaphore
	{
        private object objLock;
        private int tickets=1;
        private bool threadIsWaiting=false;

        private int maxTickets=1;
		
		//==================================================================
		//	Konstruktoren
		//==================================================================
        internal Semaphore(int initTickets, int maxTickets)
        {
            // A negative start count or a cap below one is rejected; a start count above the cap
            // is accepted.
            if(initTickets<0)
            {
                throw new ArgumentException("Semaphore initTickets have to be >= 0");
            }
            if(maxTickets<1)
            {
                throw new ArgumentException("Semaphore maxTickets have to be >= 1");
            }
            tickets = initTickets;
            this.maxTickets=maxTickets;
            objLock = new Object();
        }
        internal Semaphore(int initTickets) : this(initTickets, 1){}
        internal Semaphore() : this(1){}
		
	    //==================================================================
		// Semaphore-Operations
		//==================================================================
        internal void Acquire()
        {
            lock(objLock)
            {
                threadIsWaiting=true;
                // Loops because PulseAll wakes every waiter, and only one of them can take the
                // last ticket.
                while(this.tickets==0)
                {
                    Monitor.Wait(objLock);
                    
                }
		    
                --tickets;
                threadIsWaiting=false;
            }
		
        }   //void 

        //==================================================================
        // acquires the semaphores with a maximum wait time 
        //==================================================================
        internal bool Acquire(int millis)
        {
            lock(objLock)
            {
                threadIsWaiting=true;
                while(tickets==0)
                {
                    // Waits once for up to millis. If no ticket is there when the wait returns,
                    // false comes back at once, so a wake-up in which another thread took the
                    // ticket also counts as a timeout.
                    Monitor.Wait(objLock, millis);
                    if(tickets==0) return false; 
                    
                    
                }
		    
                --tickets;
                threadIsWaiting=false;
                return true;
            }
		
        }

        
        //==================================================================
		//	Freigabe
		//==================================================================
        internal void Release()
        {
             lock(objLock)
             {
                 // With SerialConnection's cap of 9999, every release counts. With a cap of one,
                 // releasing a semaphore that is already free changes nothing.
                 tickets=Math.Min(tickets+1,maxTickets);
                 try
                 {
                     Monitor.PulseAll(objLock);
                 }
                 catch (Exception){}
                 }

        }
        
        /// <summary>
        /// The flag is set on entering Acquire and cleared only when a ticket is taken. It is read
        /// here without the lock.
        /// </summary>
        internal bool ThreadIsWaiting()
        {
            return threadIsWaiting;
        }
        
	}// class Semaphore
}// namespace UniCom
