// Stand-in for the in-app billing service behind IAPInterface: a plain stand-in; nothing reaches a
// real service and no money is taken. It answers unpaid: every purchase fails, unless a test sets
// AnswerPaidForTests.
using System;
using UnityEngine;

public static class BillingService
{
	public const string NotCompleted = "stand-in billing: purchase not completed";

	/// <summary>
	/// For tests only: while true, purchases are answered as paid. False by default; no game code
	/// or start program sets it, and only the test that sets it puts it back.
	/// </summary>
	public static bool AnswerPaidForTests;

	/// <summary>
	/// Answers at once: paid gets the product id, failed gets the error.
	/// </summary>
	public static void Purchase(string productId, Action<string> paid, Action<string> failed)
	{
		if (AnswerPaidForTests)
		{
			Debug.Log("Billing stand-in: " + productId + " answered paid for a test");
			paid(productId);
		}
		else
		{
			Debug.Log("Billing stand-in: " + productId + " not bought");
			failed(NotCompleted);
		}
	}
}
