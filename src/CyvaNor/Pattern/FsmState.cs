using System;

namespace CyvaNor.Pattern
{
    /// <summary>
    /// Base of a state machine state. The bool methods return true here, so a derived state goes
    /// on only when its base agrees.
    /// </summary>
    public abstract class FsmState
    {
        #region Virtual Method
        public virtual bool OnEnter()
        {
            return true;
        }

        public virtual bool OnExit()
        {
            return true;
        }

        public virtual bool Update()
        {
            return true;
        }

        // Another state is put over this one.
        public virtual void OnOverride()
        {
        }

        // This state is current again.
        public virtual void OnResume()
        {
        }
        #endregion

        // The runtime type keys the state in its owner.
        public Type GetRTTI()
        {
            return GetType();
        }
    }
}
