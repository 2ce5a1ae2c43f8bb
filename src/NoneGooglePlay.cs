/*
 * Stands in for the Google Play games service when it is not available. It always reports that no
 * one is logged in. Every login, logout and achievement call does nothing except pass
 * ePublisherResult.DISABLED to the callback, if one was given.
 */
using UnityEngine;

public class NoneGooglePlay : IGooglePlay
{
	public NoneGooglePlay()
	{
	}
	
	public bool IsLoggedIn()
	{
		// Always false, because no login state is kept.
		return false;
	}
	
	public void LoginGooglePlay( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			// Reports DISABLED, the same result every method here gives. With a null callback the
			// call has no effect at all.
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void LogoutGooglePlay( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void UnlockAchieve( string achieveID, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void RevealAchieve( string achieveID, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void IncreaseAchieveStep( string achieveID, int numSteps, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void SetAchieveStep( string achieveID, int numSteps, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
	
	public void ShowAchieveView( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke( ePublisherResult.DISABLED );
		}
	}
}
