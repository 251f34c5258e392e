/*
 * Wraps the native TimeSyncDLL.dll through P/Invoke so managed code can take part in a clocked,
 * simulated timeline. An instance registers one named unit in its constructor and keeps the
 * returned handle in m_hTimeSync. Start and Wait are then called with that handle, and Wait
 * advances the loop from one call to the next. Dispose or the finalizer unregisters the unit and
 * resets the handle to the -1 sentinel, while the static members (Pause, Play, Step, FullSpeed,
 * Speed and their getters) take no handle at all. Most wrappers report DLL load failures, missing
 * exports and other exceptions on the console and in a modal message box, then rethrow; Dispose
 * reports and swallows instead.
 */
namespace Briberix.CaldaRex
{
  /// <summary>
  /// Implements IDisposable because each instance owns a registration inside the native DLL; the
  /// finalizer below is the fallback when Dispose is never called.
  /// </summary>
  public class TimeSync : System.IDisposable
  {
    // Maximum characters used for the object name
    private const int cMaxNameLength = 100;

    //nanosec per millisec.
    const uint cNsPerMs = 1000000;

    #region Initialisierung/Freigabe
    // Verwaltung des Gerätetreibers
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern System.IntPtr TimeSyncRegisterUnitDLL(string name, // name of object, not more than cMaxNameLength chars
                                                  ushort prio, // priority of object (not used)
                                                  System.IntPtr hParent);// handle of the parent TimeSync container object, if any
    /// <summary>
    /// Called only from Dispose with addtime 0; its int result and both out values are discarded
    /// there, so only a thrown exception counts as a failed unregister.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern int TimeSyncUnregisterUnitDLL(System.IntPtr hTimeSync, // TimeSync handle
                                                ulong addtime, // terminate in addtime
                                                out ulong usedTime, // in [nsec] both are always 0 here
                                                out ulong stopTime); // in [nsec] 
    /// <summary>
    /// Start treats a returned 0 as success; the two out values are required by the signature,
    /// although Start does not use them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern int TimeSyncStartDLL(System.IntPtr hTimeSync, // TimeSync handle
                                                out ulong usedTime, // out: used time [nsec]
                                                out ulong stopTime ); //  out: stop time target [nsec]
    /// <summary>
    /// addtime is in nanoseconds, so Wait converts its millisecond argument before calling; a
    /// returned 0 is treated as success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern int TimeSyncWaitDLL(System.IntPtr hTimeSync, // TimeSync handle
                                                ulong addtime, // wait for addtime duration
                                                out ulong usedTime, // out: used time [nsec]
                                                out ulong stopTime ); //  out: stop time target [nsec]

    // System time & time sync. control/access
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern ulong TimeSyncGetGlobalTargetTimeDLL();
    /// <summary>
    /// Like the global target time, this delivers nanoseconds, and the public wrapper divides by
    /// one billion to get whole seconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern ulong TimeSyncGetLastTargetTimeDLL();
    /// <summary>
    /// GetSystemTime hands this value to its callers unchanged, with no unit conversion in between.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern ulong TimeSyncGetWinSystemTimeDLL();
    /// <summary>
    /// Reports the simulated clock split into whole POSIX seconds and a nanosecond part;
    /// GetSimSystemTimeUtc uses only the seconds and does not read the ushort result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern ushort TimeSyncGetSimWinSystemTimeDLL(out uint posixSec, out uint nanosec);
    /// <summary>
    /// Takes whole POSIX seconds only, so any sub-second part of a DateTime is gone before this
    /// call; SetSimSystemTime widens the short result to int.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern short TimeSyncSetSimWinSystemTimeDLL(uint posixSec);
    #endregion

    /// <summary>
    /// The bool results of this group are marshalled by default as a 4-byte Win32 BOOL, and the
    /// static wrappers hand them back without translating them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncPauseDLL();
    /// <summary>
    /// These calls take no handle, so they can be used without constructing and registering an
    /// instance.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncPlayDLL();
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncStepDLL();
    /// <summary>
    /// By default the bool argument is marshalled as a 4-byte BOOL, passing 1 for true and 0 for
    /// false.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncFullSpeedDLL(bool fullSpeed);
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncIsFullSpeedModeDLL();
    /// <summary>
    /// The speed factor travels as a 32-bit float; the wrapper applies no range check, so zero or
    /// negative values reach the DLL as given.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern bool TimeSyncSpeedDLL(float speed);
    [System.Runtime.InteropServices.DllImport("TimeSyncDLL.dll", SetLastError = true)]
    static extern float TimeSyncGetSpeedFactorDLL();

    /// <summary>
    /// Handle of this instance's registration, where -1 means none is held. It starts at -1 and is
    /// set by the constructor. Dispose resets it to -1 after a successful unregister, so later
    /// Dispose or finalizer calls skip the native call.
    /// </summary>
    System.IntPtr m_hTimeSync = new System.IntPtr(-1);

    /// <summary>
    /// Constructs a new TimeSync User Simulator object
    /// </summary>
    /// <param name="name"> name of model element to simulate</param>
    public TimeSync(string name)
    {
      // A null name throws NullReferenceException here, before the try, so no message box is
      // shown. An overlong name only produces a warning: it is neither truncated nor rejected and
      // still goes to the DLL below.
      if (name.Length > cMaxNameLength)
      {
        System.Console.WriteLine("Name to long, max " + cMaxNameLength + "characters!");
        // The message box is modal and blocks the constructing thread until the user clicks OK,
        // and only then does registration proceed.
        System.Windows.Forms.MessageBox.Show("Name to long, max " + cMaxNameLength + "characters!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
      }
      // Only the registration call is guarded. The DLL is loaded on the first P/Invoke call, so a
      // missing DLL or export surfaces here as one of the exceptions caught below.
      try
      {
        // The import sets no CharSet, so the name is marshalled as an ANSI string by default.
        // Priority 1 and a parent of -1 are fixed. The returned handle is stored as is, and
        // Dispose later compares it against -1.
        m_hTimeSync = TimeSync.TimeSyncRegisterUnitDLL(name, // Name der zu simulierenden Logik-STO
                                                            1, // Priorität 0: normal; 1: high
                                                            new System.IntPtr(-1));// hParent
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        // throw; rethrows the same exception with its stack trace intact. The caller never
        // receives the object, but the runtime can still finalize it; because m_hTimeSync is still
        // -1, that finalizer run does nothing native.
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        // Raised when the DLL itself loads but does not export the named function.
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        // Catches anything not matched above and has to stay last, since C# rejects a catch clause
        // that an earlier, more general clause already covers.
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// Destructor in case someone forgot to release the object (see also Dispose)
    /// </summary>
    ~TimeSync()
    {
      // Passing false tells Dispose(bool) it was reached from the finalizer thread; that flag only
      // decides whether SuppressFinalize is called.
      Dispose(false);
    }

    /// <summary>
    /// Tidy object resources
    /// </summary>
    public void Dispose()
    {
      // Safe to call more than once in sequence: after a successful unregister the handle is -1,
      // so later calls do nothing native.
      Dispose(true);
    }
    /// <summary>
    /// unregisters from Tidy objects resources
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
      // IntPtr equality compares values, so a freshly built IntPtr(-1) matches the sentinel set in
      // the field initializer and after an unregister.
      if (m_hTimeSync != new System.IntPtr(-1))
      {
        // Each catch sets this flag, so the report below runs only when the native call threw.
        bool unregisterFailed = false;
        try
        {
          ulong usedTime;
          ulong stopTime;
          // The int result is not inspected, so a nonzero status still counts as success and the
          // handle is reset below.
          TimeSync.TimeSyncUnregisterUnitDLL(m_hTimeSync,
                                             0,//will not use time anymore
                                             out usedTime,
                                             out stopTime);
          // Reset only after the call returns; if it throws, the handle keeps its value and a
          // later Dispose or the finalizer tries again.
          m_hTimeSync = new System.IntPtr(-1);
        }
        catch (System.DllNotFoundException dnfe)
        {
          System.Console.WriteLine(dnfe.ToString());
          System.Windows.Forms.MessageBox.Show("Dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
          // Dispose reports the failure instead of rethrowing it; an exception escaping a
          // finalizer would end the process.
          unregisterFailed = true;
        }
        catch (System.EntryPointNotFoundException epe)
        {
          System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!",
                                                        "Trace",
                                                        System.Windows.Forms.MessageBoxButtons.OK,
                                                        System.Windows.Forms.MessageBoxIcon.Exclamation);
          System.Console.WriteLine(epe.ToString());
          unregisterFailed = true;
        }
        catch (System.Exception e)
        {
          System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                        "Trace",
                                                        System.Windows.Forms.MessageBoxButtons.OK,
                                                        System.Windows.Forms.MessageBoxIcon.Exclamation);
          System.Console.WriteLine(e.ToString());
          unregisterFailed = true;
        }
        // On success this return leaves before SuppressFinalize. The finalizer therefore still
        // runs later, finds the -1 sentinel and does nothing.
        if (!unregisterFailed)
          return;

        //cleanup of object failed
        System.Console.WriteLine("Unable to unregister TimeSync obj!");
        // Follows the specific message from the catch, so a failed unregister produces two message
        // boxes in a row.
        System.Windows.Forms.MessageBox.Show("Unable to unregister TimeSync obj!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
      }

      // Reached when the handle was already -1 or when unregistering failed; SuppressFinalize is
      // called only on the Dispose() path, not from the finalizer.
      if (bDisposing)
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Starts the TimeSync System. This method must be called before
    /// anything else.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> true = ok, false = error </returns>
    public bool Start()
    {
      // Uses the handle from the constructor; on an instance that has already been disposed, the
      // value -1 is passed to the DLL as is.
      try
      {
        ulong usedTime;
        ulong stopTime;
        int status = TimeSyncStartDLL(m_hTimeSync, // TimeSync handle
                                      out usedTime,
                                      out stopTime );
        // Only status 0 maps to true, and any other value, positive or negative, gives false; the
        // out times are dropped.
        if (status == 0)
          return true;
        else
          return false;
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        // Load and entry-point failures propagate to the caller after reporting rather than
        // turning into a false result.
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// Wait for a time. Actual TimeSync loop is clocked from "Wait()"-invocation to "Wait()"-invocation.
    /// </summary>
    /// <param name="addTimeMs"> proposal to next new time in call to TimeSync.Wait(uint addTimeMs) in [ms].
    /// ms time will be precise for common value of addTimeMs (up to 5000 ms)
    /// </param>
    /// <returns> true = ok, false = error </returns>
    public bool Wait(uint addTimeMs)
    {
      try
      {
        ulong usedTime;
        ulong stopTime;
        // cNsPerMs is uint and addTimeMs is cast to ulong first, so the product is formed in 64
        // bits. Even uint.MaxValue * 1000000 is about 4.29e15, which stays below the ulong
        // limit of about 1.84e19. Without the cast, uint * uint would wrap around silently.
        // Example: addTimeMs = 5 passes 5000000.
        ulong addTimeNs = cNsPerMs * (ulong)addTimeMs;
        // usedTime and stopTime come back in nanoseconds but are dropped, so callers learn only
        // success or failure.
        int status = TimeSyncWaitDLL(m_hTimeSync, // TimeSync handle
                                      addTimeNs, // wait for addtime duration
                                      out usedTime, // out: used time [nsec]
                                      out stopTime ); //  out: stop time target [nsec]
        if (status == 0)
          return true;
        else
          return false;
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// get time of  full tick (full start and wait) of TimeSync
    /// </summary>
    /// <returns>ulong, time of TimeSync tick in [sec]</returns>
    public ulong GetGlobalTime()
    {
      try
      {
        // No handle is passed, so the value does not depend on this instance's registration.
        ulong globTimeNs = TimeSyncGetGlobalTargetTimeDLL();
        // Integer division truncates to whole seconds. Example: 2500000000 ns gives 2.
        return globTimeNs / 1000000000; // nsec to sec
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        // Rethrowing keeps the call failing, so GetGlobalTime never returns a placeholder time
        // after a load error.
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// get time of last tick (start and wait) of TimeSync
    /// </summary>
    /// <returns>ulong, last target time of TimeSync in [sec]</returns>
    public ulong GetLastTargetTime()
    {
      try
      {
        ulong lastTimeNs = TimeSyncGetLastTargetTimeDLL();
        // Truncates like GetGlobalTime: 999999999 ns gives 0 and 1999999999 ns gives 1, so
        // progress below one second is invisible to callers.
        return lastTimeNs / 1000000000;// nsec to sec
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// get current system time (runs in the background)
    /// </summary>
    /// <returns>ulong, POSIX time of system in [ms], POSIX = milliseconds since 1970 </returns>
    public ulong GetSystemTime()
    {
      try
      {
        // Returned unconverted, so its unit is whatever the DLL delivers; the summary describes it
        // as POSIX milliseconds.
        return TimeSyncGetWinSystemTimeDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// GetSimSystemLocalTime(): the TimeSync simulated windows system time (date & time), local time version
    /// </summary>
    /// <returns>The TimeSync simulated windows system time (date & time) as local time </returns>
    public System.DateTime GetSimSystemLocalTime()
    {
      // ToLocalTime uses the time zone of the machine running this code, and since the UTC result
      // has Kind Utc, the offset is applied. For example, POSIX second 0 in a zone with a fixed +1
      // hour offset becomes 01:00 local time on the epoch day.
      return GetSimSystemTimeUtc().ToLocalTime();
    }

    /// <summary>
    /// GetSimSystemTimeUtc(): the TimeSync simulated windows system time (date & time), UTC format
    /// </summary>
    /// <returns>The TimeSync simulated windows system time (date & time) as UTC time (e.g. may be input for C# DateTime class directly) </returns>
    /// <example>       
    ///                System.DateTime newControllerTime(Simulator.TimeSync.GetSimSystemTimeUtc());
    ///                Console.WriteLine("SimSystemTime UTC time              : " + (Simulator.TimeSync.GetSimSystemTimeUtc()).ToString());
    ///                Console.WriteLine("SimSystemTime local time            : " + (Simulator.TimeSync.GetSimSystemTimeUtc()).ToLocalTime());
    ///</example>
    public System.DateTime GetSimSystemTimeUtc()
    {
      try
      {
        uint posixSec;
        uint nanosec;
        // Neither the ushort result nor nanosec is used, so the returned DateTime has whole-second
        // precision.
        TimeSync.TimeSyncGetSimWinSystemTimeDLL(out posixSec, out nanosec);
        // Kind Utc matters: it makes ToLocalTime in GetSimSystemLocalTime shift the value instead
        // of treating it as already local.
        System.DateTime result = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Counts forward from the Unix epoch; for example, posixSec 86400 gives midnight UTC one
        // day after the epoch.
        result = result.AddSeconds(posixSec);

        return result;
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    /// <summary>
    /// SetSimSystemTime(): set the TimeSync simulated windows system time (date & time), based on POSIX time
    /// </summary>
    /// <param name="newTime">The new TimeSync simulated windows system time (date & time)</param>
    /// <param name="timeAsUtcTime">true: interprete newTime as utc, false (default): interprete as local time</param>
    /// <returns>short, 0 on success, -1 on error </returns>
    /// <example>       
    ///                newTime = new System.DateTime(1970, 01, 01, 3, 0, 0);     // as local time
    ///                 
    ///                Console.WriteLine("\n  Set Time..:  " + newTime);
    ///                Simulator.TimeSync.SetSimSystemTime(newTime);
    ///</example>
    public int SetSimSystemTime(System.DateTime newTime, bool timeAsUtcTime = false)
    {

      // DateTime subtraction ignores Kind, so this difference reads newTime's clock value as UTC
      // regardless of its Kind. For example, with timeAsUtcTime true, a newTime one day after the
      // epoch gives 86400 seconds.
      System.TimeSpan ts = newTime - new System.DateTime(1970, 1, 1, 0, 0, 0); //treat newTime as utc time
      if (timeAsUtcTime == false) //default: newTime is local time
      {
        // ToUniversalTime converts Local and Unspecified values from the machine's zone and leaves
        // Utc values unchanged, so a Kind Utc input is not shifted even on this branch. For
        // example, 03:00 local on the epoch day in a fixed UTC+1 zone becomes 02:00 UTC, which is
        // 7200 seconds.
        ts = newTime.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0); // convert local newTime to utc time
      }
      // Convert.ToUInt32 rounds TotalSeconds to the nearest integer, sending exact halves to the
      // even neighbour. It throws OverflowException for times more than half a second before the
      // epoch or beyond the uint range. This line is outside any try, so such a failure shows no
      // message box.
      return SetSimSystemTime(System.Convert.ToUInt32(ts.TotalSeconds));
    }

    /// <summary>
    /// Takes whole POSIX seconds directly, and the DateTime overload funnels into it after its
    /// conversion.
    /// </summary>
    public int SetSimSystemTime(uint posixSec)
    {
      try
      {
        // The native short is widened to int, so 0 stays 0 and -1 stays -1.
        return TimeSyncSetSimWinSystemTimeDLL(posixSec);
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }

    #region STATIC

    /// <summary>
    /// Pauses the progress.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> false = ok, true = error </returns>
    public static bool Pause()
    {
      try
      {
        // Returns the native bool untouched; the summary states that false means success, the
        // reverse of the Start and Wait convention.
        return TimeSyncPauseDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Starts the progress after it has been paused.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> false = ok, true = error </returns>
    public static bool Play()
    {
      try
      {
        // Being static, this can run before any instance exists; the DLL is then loaded on this
        // first use, like any other P/Invoke call.
        return TimeSyncPlayDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Continues the progress about one cycle and then pauses the
    /// progress again. This method may be called from every process.
    /// </summary>
    /// <returns> false = ok, true = error </returns>
    public static bool Step()
    {
      try
      {
        return TimeSyncStepDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        // As in the other wrappers, reporting happens on the calling thread before the rethrow, so
        // a caller's own handler runs only after the message box is closed.
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Switches fullSpeed on or off.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> false = ok, true = error </returns>
    public static bool FullSpeed(bool fullSpeed)
    {
      try
      {
        // The argument is forwarded as given, with true switching the mode on and false off;
        // GetFullSpeedMode reads the state back.
        return TimeSyncFullSpeedDLL(fullSpeed);
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Gets the fullspeed mode.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> true = full speed mode on, false = off </returns>
    public static bool GetFullSpeedMode()
    {
      try
      {
        // Unlike the setters, this bool is the mode state itself, not a success or error status.
        return TimeSyncIsFullSpeedModeDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Sets the speed factor.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> false = ok, true = error </returns>
    public static bool Speed(float speed)
    {
      try
      {
        // The factor is forwarded without validation, and GetSpeedFactor reads it back from the
        // DLL.
        return TimeSyncSpeedDLL(speed);
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    /// <summary>
    /// Gets the speed factor.
    /// This method may be called from every process.
    /// </summary>
    /// <returns> the current speed factor </returns>
    public static float GetSpeedFactor()
    {
      try
      {
        // The float is returned as the DLL reports it; if the DLL cannot be loaded, the caller
        // gets the rethrown exception rather than a default factor.
        return TimeSyncGetSpeedFactorDLL();
      }
      catch (System.DllNotFoundException dnfe)
      {
        System.Console.WriteLine(dnfe.ToString());
        System.Windows.Forms.MessageBox.Show("TimeSyncDLL.dll not found!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        throw;
      }
      catch (System.EntryPointNotFoundException epe)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in TimeSyncDLL.dll!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(epe.ToString());
        throw;
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!",
                                                      "Trace",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Exclamation);
        System.Console.WriteLine(e.ToString());
        throw;
      }
    }
    #endregion

  }
}
