/// <summary>
/// Hands out increasing ids from one static counter; incrementId moves the counter past an id
/// already in use.
/// </summary>
public class Id
{
    static int currId = 0;

    public static int getId()
    {
        return currId++;
    }

    public static void incrementId(int id)
    {
        if (currId <= id)
        {
            currId = id + 1;
        }
    }
}
