// An entity that can be stunned (stops acting) and cleansed again, e.g. the enemies the spear catches.
public interface IStunable
{
    void StunEntity();
    void CleanseEntity();
}
