namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_
{
    /// <summary>
    /// Input written on a data channel, with its parts split at '/'.
    /// </summary>
    public class FMCProcessedInformation
    {
        private string _input;
        private string[] _parts;

        public FMCProcessedInformation(string input)
        {
            _input = input;
            _parts = input.Split('/');
        }

        public string GetInput() => _input;
        public string[] GetParts() => _parts;
    }
}
