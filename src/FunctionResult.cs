using System.Collections;

/// <summary>
/// Callback of a web request: "isSuccess" (bool) and "result" (response text or error).
/// </summary>
public delegate void FunctionResult(Hashtable result);
