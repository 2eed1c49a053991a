/*
 * Two pool inflation modes: INCREMENT is 0 and DOUBLE is 1.
 */
namespace RENNOTIA {
	public enum PoolInflationType 
	{
	    INCREMENT,
	    DOUBLE
	} 
}
