using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// An answer option of a question. Its type is kept as an enum and persisted as a number.
    /// </summary>
    [Table("QuizOption", Schema = "public")]
    public class QuizOption
    {
        public QuizOption()
        {
            // New options default to Predefined, which is stored as id 1.
            QuizOptionType = QuizOptionTypeEnum.Predefined;
        }

        /// <summary>
        /// Id in database
        /// </summary>
        [Key]
        public long IdQuizOption { get; set; }

        /// <summary>
        /// QuizQuestion id
        /// </summary>
        [ForeignKey("QuizQuestion")]
        [Required]
        public long IdQuizQuestion { get; set; }

        
        /// <summary>
        /// Corresponded QuizQuestion
        /// </summary>
        public QuizQuestion QuizQuestion { get; set; }


        /// <summary>
        /// Id of IdQuizOptionType in database (database evil :D)
        /// </summary>
        public long IdQuizOptionType
        {
            get
            {
                // Mapped column backed by the enum. For example, Custom gives 2 here, and reading
                // 2 from the database sets Custom.
                return (int)QuizOptionType;
            }
            set
            {
                QuizOptionType = (QuizOptionTypeEnum)value;
            }
        }

        /// <summary>
        /// Type of option (predefined,custom)
        /// </summary>
        [NotMapped]
        public QuizOptionTypeEnum QuizOptionType { get; set; }

        /// <summary>
        /// Option answer
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Order in question
        /// </summary>
        public int Order { get; set; }

    }
    /// <summary>
    /// Values must stay equal to the QuizOptionType lookup ids 1 and 2.
    /// </summary>
    public enum QuizOptionTypeEnum : int
    {
        Predefined = 1,
        Custom = 2
    }
}
