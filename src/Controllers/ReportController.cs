/*
 * Hands saving, listing and deleting density reports on to ReportRepository.
 */
using System.Data;
using QuanoTro.Services;

namespace QuanoTro.Controllers
{
    public class ReportController
    {
        /// <summary>
        /// Each controller creates its own ReportRepository, and every call here passes straight
        /// through to it.
        /// </summary>
        private readonly ReportRepository _repository = new ReportRepository();

        /// <summary>
        /// The arguments are positional: atmospheric air, water and density, then the vacuum three,
        /// the density index, and then the seven text fields C1 to C7 in Report Setup title order.
        /// The tests seed them as customer, part number, part name, material, heat number, operator
        /// and batch.
        /// </summary>
        public void Save(
            double atmAir, double atmWater, double atmDensity,
            double vacAir, double vacWater, double vacDensity,
            double densityIndex,
            string c1, string c2, string c3, string c4, string c5, string c6, string c7)
        {
            _repository.Insert(atmAir, atmWater, atmDensity, vacAir, vacWater, vacDensity,
                densityIndex, c1, c2, c3, c4, c5, c6, c7);
        }

        /// <summary>
        /// The tests ask for page 1 with size 10 to get the first rows. totalRows is returned
        /// through the out parameter next to the page's rows.
        /// </summary>
        public DataTable AdvancedFilter(
            string customer, string part, double? minDensity, double? maxDensity,
            DateTime from, DateTime to, int page, int pageSize, out int totalRows)
        {
            return _repository.AdvancedFilter(customer, part, minDensity, maxDensity,
                from, to, page, pageSize, out totalRows);
        }

        /// <summary>
        /// The id is the value shown in the report list's Id column.
        /// </summary>
        public void Delete(int id) => _repository.Delete(id);
    }
}
