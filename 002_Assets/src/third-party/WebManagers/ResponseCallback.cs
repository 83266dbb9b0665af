/// <summary>
/// Called with an ExternalController.Response that holds data of type TData.
/// </summary>
public delegate void ResponseCallback<TData>(ExternalController.Response<TData> response);
