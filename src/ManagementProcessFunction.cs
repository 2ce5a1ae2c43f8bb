/// <summary>
/// Carries out one operation order of the web management tool.
/// </summary>
public delegate void ManagementProcessFunction(WebManagement request);
