/*
 * Declares getters for an email and an access token, an ID token handed to a callback for a given
 * server client ID, and a rationale setter.
 */
using System;

namespace GooglePlayGames
{
	internal interface TokenClient
	{
		string GetEmail();

		string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

		void SetRationale(string rationale);
	}
}
