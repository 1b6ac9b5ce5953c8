/*
 * The positions ITransfer.TransferPosition can take; TwoH, as the first member, is the default
 * value zero.
 */
namespace VehicleDynamics
{
	public enum TransferState
	{
		TwoH,
		FourH,
		Neutral,
		FourL
	}
}
