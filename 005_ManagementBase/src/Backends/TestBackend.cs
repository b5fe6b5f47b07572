using BrabeTia.InputForm;
using ManagementBase.Data;
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	/// <summary>
	/// Where the test backend keeps its state.
	/// </summary>
	public class TestBackendSettings
	{
		internal readonly SimpleStorage Storage = SimpleStorage.EditGroup("TestBackend");
	}

	/// <summary>
	/// A local backend whose data the tester (or a UI test) sets directly; offered to test users only.
	/// </summary>
	public class TestBackend : Backend
	{
		const string ActiveKey = "active";
		readonly TestBackendSettings settings;

		public TestBackend(TestBackendSettings settings)
		{
			this.settings = settings;
		}

		public override bool IsAuthorized => settings.Storage.Get(ActiveKey, false);

		public void Start()
		{
			settings.Storage.Put(ActiveKey, true);
			Authorized();
		}

		protected void SetManagementData(ManagementDataBase data)
		{
			ManagementDataStash.Data = data;
			NewStammdatenAvailable(data);
		}

		public override GroupItem CreateConnectionGroup()
		{
			if (SharedManagementApp.Instance?.IsTestUser() != true) return null;
			var group = new GroupItem("Test");
			var start = new ActionItem("Test-Backend");
			start.Tapped += Start;
			group.Add(start);
			return group;
		}

		public override void Reset()
		{
			settings.Storage.Delete(ActiveKey);
			base.Reset();
		}
	}
}
