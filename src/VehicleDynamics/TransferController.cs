/*
 * Holds transfer-case and drive selections and raises events for other code to handle.
 * SetTransferInput and SetDifferentialBlock store their value before raising OnTransfer or
 * OnDifferential, so handlers see the new state. SetChains only raises OnChains, and the TwoH,
 * FourH and FourL setters raise nothing.
 */
namespace VehicleDynamics
{
	public class TransferController : ITransfer, IComponent
	{
		private VehiclePhysics.VehicleBase vehicleBase;

		public TransferState TransferPosition { get; private set; }

		public bool DifferentialBlock { get; private set; }
		public bool TwoH { get; private set; }
		public bool FourH { get; private set; }
		public bool FourL { get; private set; }

		public TransferController(Vehicle vehicle)
		{
			vehicleBase = vehicle.VehicleBase;
		}

		public static TransferController CreateIfPickup(Vehicle vehicle)
		{
			// Returns an instance only when the vehicle has a Chains component, and null
			// otherwise.
			var pickup = vehicle.GetComponent<Chains>();
			if (pickup != null)
			{
				return new TransferController(vehicle);
			}

			return null;
		}

		public void SetTransferInput(TransferState transferInput)
		{
			TransferPosition = transferInput;
			OnTransfer?.Invoke();
		}

		public void SetDifferentialBlock(bool blockInput)
		{
			DifferentialBlock = blockInput;
			OnDifferential?.Invoke();
		}

		public void SetTwoH(bool twoH)
		{
			TwoH = twoH;
		}

		public void SetFourH(bool fourH)
		{
			FourH = fourH;
		}

		public void SetFourL(bool fourL)
		{
			FourL = fourL;
		}

		public void SetChains()
		{
			OnChains?.Invoke();
		}

		public event System.Action OnChains;
		public event System.Action OnTransfer;
		public event System.Action OnDifferential;
	}
}
