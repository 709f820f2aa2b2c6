/*
 * Wraps a Unity ResourceRequest together with a name and exposes its loaded asset as type T.
 */
using UnityEngine;

public class ResourceRequest<T>
  where T: Object
{
  public ResourceRequest(string name, ResourceRequest resourceRequest)
  {
    Name = name;
    Request = resourceRequest;
  }

  public T Asset
  {
    // The "as" cast yields null whenever the loaded asset is not a T.
    get { return Request.asset as T; }
  }

  public string Name { get; private set; }
  public ResourceRequest Request { get; private set; }
}
