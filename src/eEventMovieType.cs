/*
 * Event movie codes: intro, outro and failed outro are 101 to 103, and movie is 200.
 */
using UnityEngine;

public enum eEventMovieType
{
	E_EVENT_INTRO	= 101,
	E_EVENT_OUTRO	= 102,
	E_EVENT_OUTRO_FAILED = 103,
	E_EVENT_MOVIE	= 200
}
