/*
 * Base URL of the game server: the GAME_SERVER_URL setting when given, else Constans.baseurl.
 */
using System;

public static class ServerExamination
{
    public static string BaseURL
    {
        get
        {
            var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(url) ? Constans.baseurl : url;
        }
    }
}
