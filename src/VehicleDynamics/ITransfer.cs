/*
 * Transfer control with one TransferState position, the TwoH, FourH and FourL flags and a
 * differential block, each set by its own method, and three events for chains, transfer and
 * differential. Vehicle asks TransferController.CreateIfPickup for one.
 */
namespace VehicleDynamics
{
	public interface ITransfer : IComponent
	{
		TransferState TransferPosition { get; }
		bool DifferentialBlock { get; }
		bool TwoH { get; }
		bool FourH { get; }
		bool FourL { get; }

		void SetTransferInput(TransferState transferInput);
		void SetDifferentialBlock(bool blockInput);
		void SetTwoH(bool twoH);
		void SetFourH(bool fourH);
		void SetFourL(bool fourL);
		void SetChains();

		event System.Action OnChains;
		event System.Action OnTransfer;
		event System.Action OnDifferential;
	}
}
