/*
 * Describes the steps of a sync run and lets code react to selected ones. Each Operation is
 * immutable and carries a type, a state, an id and a message, and its subclasses add settable
 * download, import or update details. An OperationStateChangedConfig is built fluently: each Is…
 * call adds a condition and Execute sets the action. MessageBus.Register then subscribes its
 * Handle to every later operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ManagementBase
{
	public enum OperationState { GoingToStart, Finished, Success, Error }

	public enum OperationType { Download, Import, Update }

	/// <summary>
	/// One step of a sync run (download, import, whole update) as published on the MessageBus.
	/// </summary>
	public abstract class Operation
	{
		public OperationType Type { get; }
		public OperationState State { get; }
		public string Id { get; }
		public string Message { get; }

		protected Operation(OperationType type, OperationState state, string id, string message)
		{
			Type = type;
			State = state;
			Id = id;
			Message = message;
		}
	}

	public class DownloadOperation : Operation
	{
		public HttpStatusCode StatusCode { get; set; }
		public bool UpdateAvailable { get; set; }

		public DownloadOperation(OperationState state, string id, string message) : base(OperationType.Download, state, id, message) { }
	}

	public class ImportOperation : Operation
	{
		public object Data { get; set; }

		public ImportOperation(OperationState state, string id, string message) : base(OperationType.Import, state, id, message) { }
	}

	public class UpdateOperation : Operation
	{
		public bool UpdateAvailable { get; set; }

		public UpdateOperation(OperationState state, string id, string message) : base(OperationType.Update, state, id, message) { }
	}

	/// <summary>
	/// A filtered subscription: every condition must hold for Execute's action to run.
	/// </summary>
	public class OperationStateChangedConfig
	{
		/// <summary>
		/// Conditions are combined with AND, so IsFinished().IsError() can never match, because an
		/// operation has a single State.
		/// </summary>
		readonly List<Func<Operation, bool>> conditions = new List<Func<Operation, bool>>();
		Action<Operation> action;

		public OperationStateChangedConfig IsImport() => Where(o => o.Type == OperationType.Import);
		public OperationStateChangedConfig IsFinished() => Where(o => o.State == OperationState.Finished);
		public OperationStateChangedConfig IsError() => Where(o => o.State == OperationState.Error);
		/// <summary>
		/// String equality is ordinal, and a null id matches operations whose Id is null.
		/// </summary>
		public OperationStateChangedConfig IsForId(string id) => Where(o => o.Id == id);

		public OperationStateChangedConfig Execute(Action<Operation> action)
		{
			// A later Execute call replaces the earlier action, so only one action runs per
			// config.
			this.action = action;
			return this;
		}

		OperationStateChangedConfig Where(Func<Operation, bool> condition)
		{
			conditions.Add(condition);
			return this;
		}

		internal void Handle(Operation o)
		{
			// All returns true on an empty list, so a config with no conditions runs its action
			// for every non-null operation. A config with no Execute call does nothing.
			if (o != null && action != null && conditions.All(c => c(o)))
				action(o);
		}
	}
}
