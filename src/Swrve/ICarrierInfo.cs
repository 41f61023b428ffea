/*
 * Abstracts reading the mobile carrier's name, ISO country code and carrier code.
 */
namespace Swrve
{
	namespace Device
	{

		public interface ICarrierInfo
		{
			string GetName(); 
			string GetIsoCountryCode(); 
			string GetCarrierCode(); 
		}

	}
}
