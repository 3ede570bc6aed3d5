using System;
using System.Security.AccessControl;
using System.Threading;

namespace appupdater.utility {

    /// <summary>
    /// This class will create a named mutex shared across the system. So we use this to lock other
    /// applications from touching our development tree.
    /// </summary>
    internal class NamedMutex {

        // name used to identify the mutex across applications
        private string m_MutexName = "";
        // used to hold the mutex
        private Mutex mute = null;
        // used to determine if we need close the mutex
        private Boolean mutexWasCreated = false;

        /// <summary>
        /// This method will see if a named mutex already exists, if so then we create one
        /// with that name. This used to lock/unlock our development tree.
        /// </summary>
        /// <param name="n">The name of our mutex</param>
        /// <returns>true - Successfully created a new mutex that any other application will respect.
        /// Please do not modify the development tree after this happens...
        /// false - Not created because one already exists of the same name. Assuming we
        /// do not have excess security for whatever reason, there is nothing a user can do about this.</returns>
        public bool Lock(String n) {
            bool created = false;
            m_MutexName = n;
            try {
                // Opening succeeds when another process already holds this name; mutexWasCreated
                // then stays false, so Lock reports failure and UnLock only closes the handle.
                mute = Mutex.OpenExisting(m_MutexName);
            } catch (WaitHandleCannotBeOpenedException) {
                // Only the not-found case goes on to create a mutex; an access denial leaves mute
                // null and returns false.
                created = true;
            } catch (UnauthorizedAccessException) {
                /* 
                 * This is a problem with our code but its benign. Eventually the MutexSecurity
                 * will be set to a correct setting. Nothing really a user can do about this
                 * so just continue.
                 */
            }
            if (created) {
                MutexSecurity mutexSecurity = new MutexSecurity();
                // Requests initial ownership, but out mutexWasCreated is true only if this call
                // made the mutex, so a race with another creator still returns false.
                mute = new Mutex(true, m_MutexName, out mutexWasCreated, mutexSecurity);
            }
            return mutexWasCreated;
        }

        /// <summary>
        /// This will unlock the named mutex if we created it.
        /// </summary>
        public void UnLock() {
            // ReleaseMutex must run on the thread that took ownership in Lock, or it throws.
            if (mutexWasCreated) {
                mute.ReleaseMutex();
            }
            if (mute != null) {
                mute.Close();
            }
            // Resetting both fields lets a second UnLock call do nothing instead of releasing
            // twice.
            mutexWasCreated = false;
            mute = null;
        }
    }
}
