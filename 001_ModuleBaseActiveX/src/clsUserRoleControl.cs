/*
 * Keeps the current user level, starting at InitRole, and reports whether a level counts as
 * observer. Assigning UserLevel raises userRoleChange with the new level, while SetUserLevel
 * stores it without an event.
 */
using BelneDor;

namespace ModuleBaseActiveX
{
	public class clsUserRoleControl
	{

		public event UserRoleHandler userRoleChange;
		private int _userLevel = (int) Role.InitRole;
		public int UserLevel
		{
			get
			{
				return _userLevel;
			}
			set
			{
				_userLevel = value;
				//Fire a change event
				OnUserRoleChange (this, new AsyncStatusEventArgs ( TAsyncStatusEventArg.EVNTARG_OTHERS ,this._userLevel));
			}
		}
		public int SetUserLevel 
		{
			set 
			{
				_userLevel = value;
			}
		}
		public int GetUserLevel
		{
			get 
			{
				return (_userLevel);
			}
		}
		public clsUserRoleControl()
		{
			this._userLevel = (int) Role.InitRole;
		}
		/// <summary>
		/// InitRole counts as observer, so before any level arrives the user is treated as one;
		/// e.g. 0 or 5 give true, 1 to 4 give false.
		/// </summary>
		public bool checkObserverRole()
		{
			if (_userLevel == (int) Role.Observer || _userLevel == (int)Role.InitRole)
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
		public bool checkObserverRole(int userlevel)
		{
			if (userlevel == (int) Role.Observer || userlevel == (int)Role.InitRole)
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
		// Trigger the user role change event.
		protected void OnUserRoleChange(object sender, AsyncStatusEventArgs msg)
		{
			if (userRoleChange != null)
				userRoleChange (sender, msg);
		}

		private enum Role : int
		{
			Observer			= 0,
			Operator			= 1,
			Maintenance			= 2,
			PlanningEngineer	= 3,
			Administrator		= 4,
			InitRole			= 5,
		}
	}
}
