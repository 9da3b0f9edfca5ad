/*
 * Adds nothing to TaskItem; TaskTable fetches it from each Main or Boss row it creates.
 */
namespace Multiverse.LORLEDOR.UI
{
    public class MainTaskItem : TaskItem
    {

    }

}
