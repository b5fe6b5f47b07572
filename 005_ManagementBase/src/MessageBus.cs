using System;
using ManagementBase.Data;

namespace ManagementBase
{
	/// <summary>
	/// App-wide events of the management app: sync operations, new master data and field records,
	/// pairing reset, map requests. Foreground/background events come from BrabeTia.MessageBusBase.
	/// </summary>
	public class MessageBus : BrabeTia.MessageBusBase
	{
		public static event Action<Operation> OnOperationStateChanged = delegate { };
		public static event Action<ManagementDataBase> OnNewStammdaten = delegate { };
		public static event Action<Kartei> OnNewKartei = delegate { };
		public static event Action OnResetKopplung = delegate { };
		public static event Action<BrabeTia.Geo.Box> OnShowGeoLocation = delegate { };

		public static void OperationStateChanged(Operation o)
		{
			if (o != null)
				OnOperationStateChanged(o);
		}

		/// <summary>
		/// Handlers accumulate; each registered config sees every later operation.
		/// </summary>
		public static void Register(OperationStateChangedConfig config)
		{
			OnOperationStateChanged += config.Handle;
		}

		internal static void NewStammdaten(ManagementDataBase data) => OnNewStammdaten(data);

		internal static void NewKartei(Kartei kartei) => OnNewKartei(kartei);

		internal static void ResetKopplung() => OnResetKopplung();
	}
}
