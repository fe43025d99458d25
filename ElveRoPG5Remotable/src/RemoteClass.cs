/*
 * Exposes a remotable object whose calls fan out to locally subscribed delegates. Send, SendVoid
 * and Update walk an instance event's invocation list under lock(this), and a handler that throws
 * is unsubscribed instead of failing the call. SendCommandLineArguments, Connect, Disconnect and
 * OpenGlobalTable raise static events shared by every instance, and exceptions from those handlers
 * reach the caller. InitializeLifetimeService returns null, so the remoting lease never expires.
 * Busy reports whether Send or Update is currently dispatching.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace ElveRo.PG5.Remotable
{
	public class RemoteClass : MarshalByRefObject, ElveRo.PG5.Remotable.ISharedMessage
	{
		/// <summary>
		/// Per-instance handler chains; only Send, SendVoid and Update invoke them, and each of
		/// those removes a subscriber whose call throws.
		/// </summary>
		private				MessageHandlerObject	MessageReceivedEvent;
		private				UpdateMessageHandler	UpdateMessageReceivedEvent;
		private				MessageHandlerVoid		SendMessageVoidEventHandler;

		/// <summary>
		/// Static chains are shared by every RemoteClass instance, so a subscriber registered once
		/// receives calls made through any instance.
		/// </summary>
		private static		ReceiveCommandEventHandler	ReceiveCommandEventHandler;
		private static		ConnectHandler	ConnectHandler;
		private static		ConnectHandler	DisConnectHandler;
		private static		MessageHandlerVoid	OpenGlobalTableHandler;

		public event MessageHandlerObject MessageReceived 
		{
			// On an instance accessor, Synchronized locks this, which is the same monitor the
			// dispatch loops take, so subscribing cannot interleave with a removal inside a loop.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {MessageReceivedEvent += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {MessageReceivedEvent -= value;}
		}

		public event UpdateMessageHandler UpdateMessageReceived 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {UpdateMessageReceivedEvent += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {UpdateMessageReceivedEvent -= value;}
		}

		public event MessageHandlerVoid SendMessageVoidEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {SendMessageVoidEventHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {SendMessageVoidEventHandler -= value;}
		}

		public static event ReceiveCommandEventHandler ReceiveCommandEvent 
		{
			// On a static accessor, Synchronized locks the type object instead, so these chains do
			// not share the instance monitor.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {ReceiveCommandEventHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {ReceiveCommandEventHandler -= value;}
		}

		public static event ConnectHandler ConnectEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {ConnectHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {ConnectHandler -= value;}
		}

		public static event ConnectHandler DisConnectEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {DisConnectHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {DisConnectHandler -= value;}
		}

		public static event MessageHandlerVoid OpenGlobalTableEvent 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {OpenGlobalTableHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {OpenGlobalTableHandler -= value;}
		}

		public RemoteClass()
		{
		}

		/// <summary>
		/// A null lifetime service gives the remoted object an infinite lease, so it stays alive
		/// while clients are idle.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			return null;
		}

		public void SendCommandLineArguments(string[] sCommandLineArguments, out bool bCommandSended)
		{
			CommandLineEventArgs e = new CommandLineEventArgs(sCommandLineArguments);
			bCommandSended = false;

			// bCommandSended becomes true only after the subscribers have run, and it stays false
			// when there are none. A throwing subscriber propagates its exception and is not
			// removed, unlike in the instance dispatch methods.
			if(ReceiveCommandEventHandler != null)
			{
				ReceiveCommandEventHandler(this, e);
				bCommandSended = true;
			}
		}

		public void Disconnect()
		{
			if(DisConnectHandler != null)
				DisConnectHandler();
		}

		public void Connect()
		{
			if(ConnectHandler != null)
				ConnectHandler();
		}

		/// <summary>
		/// global oeffnen
		/// </summary>
		public void OpenGlobalTable(String sFile)
		{
			if(OpenGlobalTableHandler != null)
				OpenGlobalTableHandler(sFile);
		}

		/// <summary>
		/// Set while Send or Update dispatches and cleared when it returns; SendVoid leaves it
		/// untouched.
		/// </summary>
		private bool m_bBusy = false;
		public bool Busy
		{
			get { return this.m_bBusy; }
		}

		public void SendVoid(string message)
		{
			if(SendMessageVoidEventHandler != null) 
			{
				MessageHandlerVoid MessageDelegate = null;

				Delegate[] myDelegates = null;

				try 
				{
					// GetInvocationList returns a snapshot array, so removing a failing handler
					// below does not disturb the running foreach.
					myDelegates = SendMessageVoidEventHandler.GetInvocationList();
				}
				catch(System.MemberAccessException e)
				{
					throw e;
				}

				//Send the message to those subscribed
				lock(this)
				{
					if (myDelegates != null) 
					{
						foreach(Delegate fHandler in myDelegates)
						{
							try 
							{
								MessageDelegate = (MessageHandlerVoid)fHandler;
								MessageDelegate(message);
							}
							catch 
							{
								// A handler that throws is dropped from the chain, the remaining
								// handlers still run, and the exception is discarded.
								SendMessageVoidEventHandler -= MessageDelegate;
							}
						} //foreach
					} //if delegates
				}
			} //if event defined
		}

		public object Send(string message)
		{
			// Messages prefixed GETDB= want a single answer, so handlers run in subscription order
			// until one returns non-null. For example, replies null, "A", "B" give "A", and the
			// third handler is never called. With no subscribers the result is null.
			if(message.StartsWith("GETDB="))
			{
				m_bBusy = true;
				object temp = null;
				object objReturn = null;

				//Raise the event
				if(MessageReceivedEvent != null) 
				{
					MessageHandlerObject MessageDelegate = null;

					Delegate[] myDelegates = null;

					try 
					{
						myDelegates = MessageReceivedEvent.GetInvocationList();
					}
					catch(System.MemberAccessException e)
					{
						throw e;
					}

					//Send the message to those subscribed
					lock(this)
					{
						if (myDelegates != null) 
						{
							foreach(Delegate fHandler in myDelegates)
							{
								try 
								{
									MessageDelegate = (MessageHandlerObject)fHandler;
									temp = MessageDelegate(message);
									if(temp != null)
									{
										objReturn = temp;
										break;
									}
								}
								catch 
								{
									MessageReceivedEvent -= MessageDelegate;
								}
							} //foreach
						} //if delegates
					}
				} //if event defined
				m_bBusy = false;
				return objReturn;
			}

			// Any other message goes to every handler, and all non-null replies are collected in
			// order. The same replies null, "A", "B" give an ArrayList of "A" and "B". With no
			// subscribers the result is an empty list, never null.
			m_bBusy = true;
			ArrayList objReturn2 = new ArrayList();
			object temp2 = null;
			//Raise the event
			if(MessageReceivedEvent != null) 
			{
				MessageHandlerObject MessageDelegate = null;

				Delegate[] myDelegates = null;

				try 
				{
					myDelegates = MessageReceivedEvent.GetInvocationList();
				}
				catch(System.MemberAccessException e)
				{
					throw e;
				}

				//Send the message to those subscribed
				lock(this)
				{
					if (myDelegates != null) 
					{
						foreach(Delegate fHandler in myDelegates)
						{
							try 
							{
								MessageDelegate = (MessageHandlerObject)fHandler;
								temp2 = MessageDelegate(message);
								if(temp2 != null)
								{
									objReturn2.Add(temp2);
								}
							}
							catch 
							{
								MessageReceivedEvent -= MessageDelegate;
							}
						} //foreach
					} //if delegates
				}
			} //if event defined
			m_bBusy = false;
			return objReturn2;
		}

		/// <summary>
		/// UPDATE call for "foreign SIO" to refresh the database view
		/// </summary>
		public void Update(string sFile, object obj)
		{
			// Update returns nothing, so a throwing handler is only unsubscribed, and every other
			// handler receives the same sFile and obj.
			m_bBusy = true;
			if(UpdateMessageReceivedEvent != null)
			{
				UpdateMessageHandler MessageDelegate = null;

				Delegate[] myDelegates = null;

				try 
				{
					myDelegates = UpdateMessageReceivedEvent.GetInvocationList();
				}
				catch(System.MemberAccessException e)
				{
					throw e;
				}

				//Send the message to those subscribed
				lock (this)
				{
					if (myDelegates != null) 
					{
						foreach(Delegate fHandler in myDelegates)
						{
							try 
							{
								MessageDelegate = (UpdateMessageHandler)fHandler;
								MessageDelegate(sFile,obj);
							}
							catch 
							{
								UpdateMessageReceivedEvent -= MessageDelegate;
							}
						} //foreach
					} //if delegates
				}
			} //if event defined
			m_bBusy = false;
		}
	}
}
