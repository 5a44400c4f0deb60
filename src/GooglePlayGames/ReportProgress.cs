/*
 * Declares a callback type that sends a progress value for an id and answers success as a bool.
 */
using System;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
