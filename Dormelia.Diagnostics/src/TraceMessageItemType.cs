namespace Dormelia.Diagnostics {

	/// <summary>
	/// Specify TraceMessage item type.
	/// </summary>
	public enum TraceMessageItemType {

		/// <summary>
		/// None is the zero value, so an unassigned field or a default(TraceMessageItemType) reads
		/// as None rather than Id. The explicit numbers from 1 to 12 fix each field's value, so
		/// inserting or reordering members without keeping these numbers would change what a stored
		/// or passed integer means.
		/// </summary>
		None = 0,

		/// <summary>
		/// Trace message identity.
		/// </summary>
		Id = 1,

		/// <summary>
		/// The message trace level.
		/// </summary>
		Level = 2,

		/// <summary>
		/// Time the message was created.
		/// </summary>
		TimeStamp = 3,

		/// <summary>
		/// Trace message category such as business tier or presentation tier.
		/// </summary>
		Category = 4,

		/// <summary>
		/// The message body.
		/// </summary>
		Body = 5,

		/// <summary>
		/// Windows Identity name associated with the current thread that created the message.
		/// </summary>
		WindowsIdentityName = 6,

		/// <summary>
		/// Thread Identity Name that created the trace message.
		/// </summary>
		ThreadIdentityName = 7,

		/// <summary>
		/// Additional information that will be associated with the Trace log.
		/// </summary>
		AdditionalInfo = 8,

		/// <summary>
		/// The application domain name where the Trace message was generated.
		/// </summary>
		AppDomainName = 9,

		/// <summary>
		/// The class Type Name where the message was created.
		/// </summary>
		TypeName = 10,

		/// <summary>
		/// Name of the member or first method encountered in the stack trace where Trace method is called.
		/// </summary>
		MethodName = 11,

		/// <summary>
		/// The machine that created the trace message.
		/// </summary>
		MachineName = 12,
		DateNow = 13,
		GuiThread = 14,
		TimeReceived = 15,
		ThreadId = 16,
		Priority = 17,
		Title = 18,
		ProcessId = 19,
	};
}
