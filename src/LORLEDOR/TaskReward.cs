/*
 * Pairs a reward identifier with an amount, both assigned once by the constructor.
 */
namespace Multiverse.LORLEDOR
{
    public class TaskReward
    {
        //奖励类型和奖励数量
        public string m_rewardID;
        public int m_rewardAmount;

        //添加任务奖励
        public TaskReward(string _id,int _amount)
        {
            m_rewardID = _id;
            m_rewardAmount = _amount;
        }
    }
}
