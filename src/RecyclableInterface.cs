/// <summary>
/// A component that RecyclableGameObject restarts when its object is taken from a pool and shuts
/// down when the object goes back.
/// </summary>
public interface RecyclableInterface
{
    void Restart();
    void Shutdown();
}
