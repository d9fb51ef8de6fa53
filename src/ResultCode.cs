/// <summary>The codes the API callbacks hand back (see API.cs).</summary>
public static class ResultCode {
	public const int Done = 1;
	public const int AccessTokenExpired = 41;
	public const int Maintenance = 503;
}
