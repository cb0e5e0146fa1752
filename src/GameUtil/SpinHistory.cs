// One past result on a score card: the lucky number and its bonus (power spin) value.
namespace GameUtil
{
    public class SpinHistory
    {
        public string luckyNo;
        public int bonusSpin;

        public SpinHistory(string luckyNo, int bonusSpin)
        {
            this.luckyNo = luckyNo;
            this.bonusSpin = bonusSpin;
        }
    }
}
