/*
 * Bundles a task identifier with two untyped parameters, set once by the constructor and read
 * through internal fields.
 */
namespace UniCom
{
    internal class Task
    {
        internal object parameter1;
        internal object parameter2;
        internal Tasks taskID;

        internal Task(object param1, object param2, Tasks taskid)
        {
            this.parameter1 = param1;
            this.parameter2 = param2;
            this.taskID = taskid;
        }
    }
}
