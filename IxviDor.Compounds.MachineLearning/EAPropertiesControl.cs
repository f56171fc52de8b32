using System.Windows.Forms;
using IxviDor.Molecules.MachineLearning;

namespace IxviDor.Compounds.MachineLearning
{
    /// <summary>
    /// A panel of the settings of an evolutionary algorithm run.
    /// </summary>
    public partial class EAPropertiesControl : UserControl
    {
        public EAPropertiesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// New parameters from the panel's values; the individual size is left to the caller.
        /// </summary>
        public EAParameters Parameters
        {
            get
            {
                EAParameters ps = new EAParameters();
                ps.PopulationSize = (int)PopulationNumeric.Value;
                ps.GenerationsNumber = (int)GenerationsNumeric.Value;
                ps.MutationRate = (float)MutationRateNumeric.Value;
                ps.MutationStep = (float)MutationStepNumeric.Value;
                return ps;
            }
        }
    }
}
