using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// One chosen option within an answer. CustomText carries free text when the option lets the
    /// respondent type it.
    /// </summary>
    [Table("QuizAnswerSet", Schema = "public")]
    public class QuizAnswerSet
    {
        /// <summary>
        /// Defaults to an empty string, so a predefined option choice never stores null text.
        /// </summary>
        public QuizAnswerSet()
        {
            CustomText = string.Empty;
        }

        /// <summary>
        /// Id in database
        /// </summary>
        [Key]
        public long IdQuizAnswerSet { get; set; }

        
        /// <summary>
        /// QuizAnswer id
        /// </summary>
        [ForeignKey("QuizAnswer")]
        [Required]
        public long IdQuizAnswer { get; set; }

        
        /// <summary>
        /// Corresponded QuizAnswer
        /// </summary>
        public QuizAnswer QuizAnswer { get; set; }


        /// <summary>
        /// QuizOption id
        /// </summary>
        [ForeignKey("QuizOption")]
        [Required]
        public long IdQuizOption { get; set; }


        /// <summary>
        /// Corresponded QuizOption
        /// </summary>
        public QuizOption QuizOption { get; set; }


        /// <summary>
        /// Custom text for custom options
        /// </summary>
        public string CustomText { get; set; }
    }
}
