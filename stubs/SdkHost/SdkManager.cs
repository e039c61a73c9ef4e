// Part of the stand-in for the frame application and SDK engine: the SDK manager that a module gets
// in ISDKModule.Initialize (named parameters, observers, communication, user interaction).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace SdkHost
{
	public class SdkManager : ISDKManager, ISDKUserInteraction, ISDKDDInformation
	{
		/// <summary>The ID of the first named parameter; the others follow in file order.</summary>
		public const int FirstObjectID = 1000;
		/// <summary>A read answers at least this many bytes (the reply is padded with zeros).</summary>
		public const int ReplySize = 240;

		private readonly Dictionary<int, DeviceParameter> byID = new Dictionary<int, DeviceParameter>();
		private readonly Dictionary<string, int> idByName = new Dictionary<string, int>(StringComparer.Ordinal);
		private readonly Dictionary<int, ObjectObserver> objectObservers = new Dictionary<int, ObjectObserver>();
		private readonly Dictionary<int, byte[]> lastWriteBySlot = new Dictionary<int, byte[]>();

		public SdkManager(DeviceFile device)
			: this(device, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"))
		{
		}

		public SdkManager(DeviceFile device, string dataPath)
		{
			Device = device ?? throw new ArgumentNullException(nameof(device));
			DataPath = dataPath;
			int id = FirstObjectID;
			foreach (var p in device.Parameters)
			{
				byID.Add(id, p);
				idByName.Add(p.Name, id);
				id++;
			}
		}

		public DeviceFile Device { get; }

		/// <summary>The folder of the parts' configuration files (default: "data" beside the exe).</summary>
		public string DataPath { get; set; }

		/// <summary>Texts passed to MessageBox, in order.</summary>
		public List<string> Messages { get; } = new List<string>();

		/// <summary>Bytes written with AsynchronousTransaction, by (slot, index).</summary>
		public Dictionary<Tuple<int, int>, byte[]> Written { get; } = new Dictionary<Tuple<int, int>, byte[]>();

		/// <summary>Raised by DestroyModule with the module ID.</summary>
		public event Action<string> ModuleDestroyed;

		#region ISDKManager

		public ISDKDDObjectID GetObjectID(enumSDKAccessType access, string name)
		{
			int id;
			return name != null && idByName.TryGetValue(name, out id) ? new DDObjectID(id, name) : null;
		}

		public ISDKObjectObserver GetObjectObserver(ISDKDDObjectID objectID)
		{
			if (objectID == null || !byID.ContainsKey(objectID.ID)) return null;
			ObjectObserver o;
			if (!objectObservers.TryGetValue(objectID.ID, out o))
			{
				o = new ObjectObserver(this, objectID.ID);
				objectObservers.Add(objectID.ID, o);
			}
			return o;
		}

		public ISDKCommServer CreateCommunicationObject() => new CommServer(this);

		public void DestroyModule(string moduleID) => ModuleDestroyed?.Invoke(moduleID);

		public ISDKDDInformation DDInformation => this;

		public bool WriteValue(ISDKDDObjectID objectID, string writeMenu, object value)
		{
			DeviceParameter p;
			if (objectID == null || !byID.TryGetValue(objectID.ID, out p)) return false;
			string text = value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : (value?.ToString() ?? "");
			p.Value = text;
			Console.WriteLine("write {0} = {1} ({2})", p.Name, text, writeMenu);
			ObjectObserver o;
			if (objectObservers.TryGetValue(objectID.ID, out o))
				o.ValueObserver?.PostToEnabled(text);
			return true;
		}

		#endregion

		#region ISDKUserInteraction

		public bool PrivateDialogEnabled() => true;

		public virtual void MessageBox(string moduleID, string text, enumSDKMessageBoxTypes type, enumSDKMessageBoxButtonGroup buttons, enumSDKMessageBoxButton defaultButton)
		{
			Messages.Add(text);
			System.Windows.Forms.MessageBox.Show(text, moduleID);
		}

		#endregion

		/// <summary>
		/// Runs <paramref name="action"/> later on the calling thread's message loop. Installs a
		/// WindowsFormsSynchronizationContext on the thread if it has no context yet.
		/// </summary>
		public static void Post(Action action)
		{
			var context = SynchronizationContext.Current;
			if (context == null)
			{
				context = new WindowsFormsSynchronizationContext();
				SynchronizationContext.SetSynchronizationContext(context);
			}
			Interlocked.Increment(ref pending);
			context.Post(_ => { try { action(); } finally { Interlocked.Decrement(ref pending); } }, null);
		}

		private static int pending;

		/// <summary>Completions posted and not yet run.</summary>
		public static int Pending => pending;

		private DeviceParameter Parameter(int id) => byID[id];

		private class DDObjectID : ISDKDDObjectID
		{
			public DDObjectID(int id, string name) { ID = id; Name = name; }
			public int ID { get; }
			public string Name { get; }
			public override string ToString() => Name + " #" + ID;
		}

		private class ObjectObserver : ISDKObjectObserver
		{
			private readonly SdkManager manager;
			private readonly int id;
			private readonly Dictionary<enumSDKStdAttributeObserver, AttributeObserver> observers = new Dictionary<enumSDKStdAttributeObserver, AttributeObserver>();

			public ObjectObserver(SdkManager manager, int id) { this.manager = manager; this.id = id; }

			public AttributeObserver ValueObserver
			{
				get
				{
					AttributeObserver o;
					return observers.TryGetValue(enumSDKStdAttributeObserver.soaVALUE, out o) ? o : null;
				}
			}

			public ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver attribute)
			{
				AttributeObserver o;
				if (!observers.TryGetValue(attribute, out o))
				{
					o = new AttributeObserver(manager.Parameter(id), attribute);
					observers.Add(attribute, o);
				}
				return o;
			}
		}

		/// <summary>One (parameter, attribute) observer; callbacks are kept by handle.</summary>
		private class AttributeObserver : ISDKObserver
		{
			private class Subscription
			{
				public ISDKObserverCallback Callback;
				public bool Enabled;
			}

			private readonly DeviceParameter parameter;
			private readonly enumSDKStdAttributeObserver attribute;
			private readonly Dictionary<int, Subscription> subscriptions = new Dictionary<int, Subscription>();

			public AttributeObserver(DeviceParameter parameter, enumSDKStdAttributeObserver attribute)
			{
				this.parameter = parameter;
				this.attribute = attribute;
			}

			public int Attach(int hObserver, ISDKObserverCallback callback)
			{
				subscriptions[hObserver] = new Subscription { Callback = callback };
				return hObserver;
			}

			public void Enable(int hObserver)
			{
				Subscription s;
				if (!subscriptions.TryGetValue(hObserver, out s)) return;
				s.Enabled = true;
				if (attribute == enumSDKStdAttributeObserver.soaVALUE)
					PostUpdate(hObserver, s, parameter.Value);
				else if (attribute == enumSDKStdAttributeObserver.soaSTATUS && parameter.Status.HasValue)
					PostUpdate(hObserver, s, parameter.Status.Value);
			}

			public void Disable(int hObserver)
			{
				Subscription s;
				if (subscriptions.TryGetValue(hObserver, out s)) s.Enabled = false;
			}

			public void Detach(int hObserver) => subscriptions.Remove(hObserver);

			public void PostToEnabled(object value)
			{
				foreach (var pair in subscriptions)
					if (pair.Value.Enabled)
						PostUpdate(pair.Key, pair.Value, value);
			}

			/// <summary>Delivered only if the subscription is still attached and enabled by then.</summary>
			private void PostUpdate(int hObserver, Subscription s, object value)
			{
				Post(() =>
				{
					Subscription current;
					if (subscriptions.TryGetValue(hObserver, out current) && current == s && s.Enabled)
						s.Callback.Update(hObserver, value);
				});
			}
		}

		/// <summary>The communication object; the device state (writes) lives in the manager.</summary>
		private class CommServer : ISDKCommServer
		{
			private static readonly byte[] InvalidIndex = { 0x80, 0xB0, 0x00 };
			private readonly SdkManager manager;

			public CommServer(SdkManager manager) { this.manager = manager; }

			public ISDKCommClient Client { get; private set; }

			public void Attach(ISDKCommClient client) => Client = client;

			public void Detach() => Client = null;

			public void RequestExclusive(ISDKAsyncStatus status)
			{
				if (status != null)
					Post(() => status.Status = enumSDKAsyncStatus.enumSDKAsyncStatus_Dev);
			}

			public void ReleaseExclusive()
			{
			}

			public void AsynchronousTransaction(ISDKAsyncStatus status, ISDKPBProtocol protocol)
			{
				int slot = protocol.Slot, index = protocol.Index;
				byte[] reply = null;
				byte[] error = null;
				var request = protocol.RequestData as byte[];
				if (request != null)
				{
					var copy = (byte[])request.Clone();
					manager.Written[Tuple.Create(slot, index)] = copy;
					manager.lastWriteBySlot[slot] = copy;
					Console.WriteLine("W {0}/{1} {2}", slot, index, DeviceFile.ToHex(copy));
				}
				else
				{
					byte[] last;
					manager.lastWriteBySlot.TryGetValue(slot, out last);
					byte[] found = manager.Device.FindReply(slot, index, last);
					if (found != null)
					{
						reply = new byte[Math.Max(ReplySize, found.Length)];
						Array.Copy(found, reply, found.Length);
						Console.WriteLine("R {0}/{1} -> {2}", slot, index, DeviceFile.ToHex(found));
					}
					else
					{
						error = (byte[])InvalidIndex.Clone();
						Console.WriteLine("R {0}/{1} -> refused", slot, index);
					}
				}

				Post(() =>
				{
					protocol.ReplyData = reply;
					protocol.ErrorCode = error;
					if (status != null)
					{
						status.WorkerData = protocol;
						status.Status = enumSDKAsyncStatus.enumSDKAsyncStatus_Dev;
					}
				});
			}
		}
	}
}
