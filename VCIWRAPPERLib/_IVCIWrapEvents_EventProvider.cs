/*
 * Bridges .NET event subscriptions to COM connection-point advising. Each handler added to
 * OnVCIRxEvent or OnException gets its own sink helper, which is advised on a connection point
 * found through the container given to the constructor. The returned cookie is kept so that the
 * sink can later be unadvised. The connection point is looked up on the first add, released when
 * the last sink is removed, and looked up again on the next add. Dispose or the finalizer
 * unadvises the sinks that remain, and changes to the list and the connection point are made under
 * a lock on the instance.
 */
namespace VCIWRAPPERLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IVCIWrapEvents_EventProvider : _IVCIWrapEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor; Init uses it to find the connection point again whenever
        /// m_ConnectionPoint is null.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscribed handler. It is null exactly when m_ConnectionPoint
        /// is null, which is why the remove methods check it first.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called only while m_ConnectionPoint is null, so it also starts a fresh, empty sink list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid riid = new Guid(new byte[] { 110, 0xf4, 0x5f, 0x8d, 0xa5, 0x42, 0xd4, 0x11, 0xb9, 0x7e, 0xe4, 0x6f, 0x98, 6, 160, 0x6b });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCP);
            this.m_ConnectionPoint = pCP;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnVCIRxEvent(_IVCIWrapEvents_OnVCIRxEventEventHandler h)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // A separate sink is advised for each handler, so adding the same handler twice
                // gives two advised sinks with two cookies.
                _IVCIWrapEvents_SinkHelper helper = new _IVCIWrapEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                // Unadvise needs this cookie later; without it the sink could not be disconnected.
                helper.m_dwCookie = pdwCookie;
                helper.m_OnVCIRxEventDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        public void add_OnException(_IVCIWrapEvents_OnExceptionEventHandler h)
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IVCIWrapEvents_SinkHelper helper = new _IVCIWrapEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // Only this delegate is set on the helper, so remove_OnException can find it and
                // remove_OnVCIRxEvent skips it.
                helper.m_OnExceptionDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// The interface events route to the add_ and remove_ methods, so subscriptions through the
        /// interface share the same locking and bookkeeping.
        /// </summary>
        event _IVCIWrapEvents_OnVCIRxEventEventHandler _IVCIWrapEvents_Event.OnVCIRxEvent
        {
            add { this.add_OnVCIRxEvent(value); }
            remove { this.remove_OnVCIRxEvent(value); }
        }

        event _IVCIWrapEvents_OnExceptionEventHandler _IVCIWrapEvents_Event.OnException
        {
            add { this.add_OnException(value); }
            remove { this.remove_OnException(value); }
        }

        /// <summary>
        /// Runs only if Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~_IVCIWrapEvents_EventProvider()
        {
            this.Cleanup();
        }

        // Unadvises every sink still connected and releases the connection point.
        private void Cleanup()
        {
            lock (this)
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IVCIWrapEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }

        public void Dispose()
        {
            // Cleanup does nothing once the connection point is null, so calling Dispose twice, or
            // after every handler was removed, has no further effect.
            this.Cleanup();
            GC.SuppressFinalize(this);
        }

        public void remove_OnVCIRxEvent(_IVCIWrapEvents_OnVCIRxEventEventHandler h)
        {
            lock (this)
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // The count is taken before RemoveAt, so count <= 1 means that the removed
                    // sink was the last one.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IVCIWrapEvents_SinkHelper helper = (_IVCIWrapEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Delegate equality compares target and method, so an equal delegate
                        // created separately also matches. Only the first match is removed per
                        // call.
                        if ((helper.m_OnVCIRxEventDelegate != null) && helper.m_OnVCIRxEventDelegate.Equals(h))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // With no sinks left, the connection point is released and both fields
                            // are nulled, so the next add runs Init again.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        public void remove_OnException(_IVCIWrapEvents_OnExceptionEventHandler h)
        {
            lock (this)
            {
                // Removing a handler when nothing is subscribed, or after Dispose, does nothing.
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IVCIWrapEvents_SinkHelper helper = (_IVCIWrapEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnExceptionDelegate != null) && helper.m_OnExceptionDelegate.Equals(h))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        public _IVCIWrapEvents_EventProvider(object container)
        {
            // The cast throws if the container does not implement IConnectionPointContainer; no
            // connection point is looked up until the first handler is added.
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }
    }
}
